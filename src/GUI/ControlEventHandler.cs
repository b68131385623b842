/*
 * Callback signature for control events, receiving only the control that raised the event.
 */
namespace XEL.GUI
{
    public delegate void ControlEventHandler(Control sender);
}
