/*
 * Callback signature passing the changed style and a property name string.
 */
namespace XEL.GUI
{
    public delegate void StyleChangedDelegate(Style s, string propName);
}
