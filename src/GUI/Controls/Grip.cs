/*
 * A control type that adds nothing to Control beyond a public parameterless constructor.
 */
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;

namespace XEL.GUI.Controls
{
    public class Grip : Control
    {
        public Grip()
            : base()
        {
        }
    }
}
