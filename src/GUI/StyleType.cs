/*
 * Lists four style kinds: Control, Computed, Render and Theme.
 */
namespace XEL.GUI
{
    public enum StyleType
    {
        Control,
        Computed,
        Render,
        Theme
    }
}
