using Microsoft.Xna.Framework;

namespace XEL.Input
{
    /// <summary>
    /// Phase of an input across successive frames.
    /// </summary>
    public enum InputChange
    {
        /// <summary>
        /// Value does not represent an InputChange
        /// </summary>
        None,

        /// <summary>
        /// Start Input Detected
        /// </summary>
        Start,

        /// <summary>
        /// New Input Detected
        /// </summary>
        Now,

        /// <summary>
        /// Continue Input Still Detected
        /// </summary>
        Continue,

        /// <summary>
        /// End Input Detected
        /// </summary>
        End
    }
}
