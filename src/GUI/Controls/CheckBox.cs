using XEL.Input;
using Microsoft.Xna.Framework;

namespace XEL.GUI.Controls
{
    /// <summary>
    /// A checkbox control.
    /// </summary>
    public class CheckBox : ToggleButton
    {
        /// <summary>
        /// Creates a checkbox.
        /// </summary>
        public CheckBox()
        {
        }
    }
}
