/*
 * Lists the two camera projection kinds, perspective and orthographic.
 */
namespace XEL
{
    public enum ProjectionType
    {
        Perspective,
        Orthographic
    }
}
