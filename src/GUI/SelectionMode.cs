using System;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
    /// <summary>
    /// How many items may be selected at once.
    /// </summary>
    public enum SelectionMode
    {
        /// <summary>
        /// No Selection
        /// </summary>
        None,

        /// <summary>
        /// Only one selection at a time
        /// </summary>
        Single,

        /// <summary>
        /// Allows selection combinations
        /// </summary>
        Multiple
    }
}
