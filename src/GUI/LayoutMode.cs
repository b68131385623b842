using Microsoft.Xna.Framework;

namespace XEL.GUI
{
    /// <summary>
    /// Chooses how a control's layout is computed.
    /// </summary>
    public enum LayoutMode
    {
        /// <summary>
        /// Normal Method using the layout event and the layout method
        /// </summary>
        Default,
        /// <summary>
        /// Allows layout to assume scalars are converted to offsets and ignores Layout event and Layout method
        /// </summary>
        NoScalars,
        /// <summary>
        /// Uses ParentDirect method to expand contents to the size of the container
        /// </summary>
        ParentDirect,
        /// <summary>
        /// Layout method is ignored
        /// </summary>
        Absolute
    }
}
