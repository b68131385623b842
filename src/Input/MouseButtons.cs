/*
 * Names five mouse buttons: left, middle, right and two extra buttons.
 */
using Microsoft.Xna.Framework.Input;

namespace XEL.Input
{
    public enum MouseButtons
    {
        Left,
        Middle,
        Right,
        Extra1,
        Extra2
    }
}
