/*
 * Three pointer interaction states a control can be in: normal, hover and active.
 */
namespace XEL.GUI
{
    public enum ClickState
    {
        Normal,
        Hover,
        Active
    }
}
