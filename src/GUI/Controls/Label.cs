/*
 * Controls that show text. Label keeps its text and text style in the control's style and reads
 * them back from the cascaded style. Button adds two group-name constants. ToggleButton keeps a
 * checked flag, exposes it as the Checked control flag and toggles it on left click. RadioButton
 * turns on sibling mode, so checking one button unchecks the others of its type under the same
 * parent.
 */
using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XEL;

namespace XEL.GUI.Controls
{
    /// <summary>
    /// Simply draws text to the screen. This behavior is encapsulated into 
    /// a different control since not all controls need text, and we just want
    /// a simple Frame to be non-textual.
    /// </summary>
    public class Label : Control
    {
        public virtual string Text
        {
            // The getter falls back to an empty string when the cascaded text is null, so callers
            // never get null.
            get { return CascadedStyle.TextValue ?? string.Empty; }
            set {
                // The setter writes both the own style and the cascaded style, so the getter
                // returns the new text at once.
                Style.TextValue = value;
                CascadedStyle.TextValue = value;
            }
        }
        public Text TextStyle
        {
            get { return CascadedStyle.Text; }
            // Only the own style is written here, while the getter reads CascadedStyle.Text, which
            // this setter leaves untouched.
            set { Style.Text = value; }
        }
    }
    public class Button : Label
    {
        // Class Property syntax for Group names
        public static readonly string CANCEL_BUTTON_GROUP = "cancel-button";
        public static readonly string ACCEPT_BUTTON_GROUP = "accept-button";

        public Button() : base() { }
    }
    public class ToggleButton : Button
    {
        protected bool _isChecked;
        public bool IsChecked
        {
            get { return _isChecked; }
            // This runs on every assignment, even of the same value: it flags the control for
            // attachment and raises "CheckChanged" each time.
            set { _isChecked = value; NeedAttachment = true; Events.Invoke("CheckChanged", this as Control); }
        }
        public bool AffectsSiblings { get; set; }
        public override ControlFlags Flags
        {
            get {
                // The Checked flag is derived from IsChecked and ORed onto the base flags rather
                // than stored with them.
                ControlFlags f = base.Flags;
                if (IsChecked) {
                    f |= ControlFlags.Checked;
                }
                return f;
            }
            set {
                base.Flags = value;
                // A value that carries Checked sets IsChecked to true. A value without it never
                // clears IsChecked.
                if ((value & ControlFlags.Checked) == ControlFlags.Checked) {
                    IsChecked = true;
                }
            }
        }
        public ToggleButton() : base() {
            // The sender is cast to ToggleButton, so the handler assumes it is raised by a
            // ToggleButton.
            Events.OnLeftClick += (ctrl) => { (ctrl as ToggleButton).ToggleCheck(); };
        }
        public void ToggleCheck()
        {
            if (IsChecked)
            {
                // In sibling mode a click leaves a checked button checked. Without sibling mode, a
                // click flips the state.
                if (!AffectsSiblings)
                {
                    IsChecked = false;
                }
            }
            else {
                IsChecked = true;
            }

            if (AffectsSiblings)
            {
                // Siblings are the parent's children that are instances of this button's runtime
                // type or a subtype, so this needs a non-null Parent.
                var buttons = Parent.Children.Where(c => this.GetType().IsInstanceOfType(c));
                foreach (Control c in buttons)
                {
                    if (c != this)
                    { ((ToggleButton)c).IsChecked = false; }
                }
            }
        }
    }
    public class RadioButton : ToggleButton
    {
        public RadioButton() : base()
        {
            // Sibling mode makes the group exclusive: after a click this button is checked and its
            // matching siblings are not.
            AffectsSiblings = true;
        }
    }
}
