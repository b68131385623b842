/*
 * Selects linear, radial or angle gradients, and GradientLayer draws each one differently.
 */
namespace XEL.Graphics
{
    public enum GradientType
    {
        Linear,
        Radial,
        Angle
    }
}
