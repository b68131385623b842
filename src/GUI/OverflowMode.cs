using System.Linq;

namespace XEL.GUI
{
    /// <summary>
    /// Determines how the parent container will treat overflowing controls
    /// </summary>
    public enum OverflowMode
    {
        /// <summary>
        /// Do not show overflowing controls (Clip to the exact dimensions passed from parent)
        /// </summary>
        Hidden,
        /// <summary>
        /// Allow controls to draw themselves (AutoSize still applies, but does not work in situations where the control is larger than the viewing area)
        /// </summary>
        Visible,
        /// <summary>
        /// Attempt to scroll the renderableview until an edge of the content is met (Scroll works best with AutoSize = true)
        /// </summary>
        Scroll
    }
}
