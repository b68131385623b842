using System;

namespace XEL.GUI
{
    /// <summary>
    /// Determines a Control's states
    /// </summary>
    [Flags]
    public enum ControlFlags
    {
        /// <summary>
        /// Regular State
        /// </summary>
        Normal = 0,
        /// <summary>
        /// Hover State
        /// </summary>
        Hover = 1, 
        /// <summary>
        /// Active State
        /// </summary>
        Active = 2, 
        /// <summary>
        /// Can be selected and currently selected
        /// </summary>
        Select = 4, 
        /// <summary>
        /// Can be selected and currently focused
        /// </summary>
        Focus = 8,
        /// <summary>
        /// A checkable Control that is currently checked
        /// </summary>
        Checked = 16, 
        /// <summary>
        /// Control does not accept input
        /// </summary>
        Disabled = 32, 
    }
}
