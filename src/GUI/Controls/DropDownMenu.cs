using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI.Controls
{
    public class DropDownMenu : Button
    {
        public ListView Menu { get; set; }
        public List<Control> Items
        {
            get { return Menu.Items; }
        }

        public string InitialText
        {
            // Stored as a style property, so it takes part in styling like other properties.
            get { return Style.GetAs<string>("initial-text"); }
            set { Style.Set("initial-text", value); ActivateInitialText(); }
        }
        
        public List<Control> Selected
        {
            get { return Menu.SelectedChildren; }
        }

        public bool Expanded
        {
            get { return Menu.Visible; }
            set
            {
                // Need a screen in which to display the dropped down menu
                if (GUI.Screen == null) return;
                // Element should always exist after load (inside __ctor).
                if (Menu == null)
                {
                    CreateMenu();
                }

                Menu.Visible = value;

                if (value)
                {
                    // The menu is placed on the screen and not under this control, so it is not
                    // clipped by this control and draws above its siblings.
                    GUI.Screen.Add(Menu);
                    // Worked example: with the screen 600 high, a menu placed at Y 500 with 150 of
                    // content is cut to 100 and scrolls.
                    Menu.Style.Location = RenderStyle.Rectangle.BottomLeft;

                    // So the menu does not cause them to highlight.
                    // We still want to highlight them after the user moves away.
                    // Hence the not setting them on the MouseLeave event like other buttons.
                    for (int i = 0; i < Items.Count; i++)
                        Items[i].State = ClickState.Normal;

                    if (Menu.Style.Location.Y + Menu.ContentHeight > GUIManager.ScreenHeight)
                    {
                        // Keep it on the screen
                        Menu.Style.Height = GUIManager.ScreenHeight - Menu.Style.Location.Y;
                    }
                    else
                    {
                        // Use all the room
                        Menu.Style.Height = Menu.ContentHeight;
                    }
                    Menu.Style.ScrollY = 0f;
                }
                else
                {
                    if (Menu.Parent != null)
                    {
                        // The menu is detached when collapsed, so its Update event keeps firing
                        // only while it is shown.
                        Menu.Parent.Remove(Menu);
                    }
                }
            }
        }

        public ListItem SelectedDisplay;
        public bool OverrideMenuWidth;
        
        public DropDownMenu()
            : base()
        {
            CreateMenu();

            // PACKING ORDER MATTERS
            // This event creates the menu and should run first.
            Events.OnLeftClick += new ControlEventHandler(delegate(Control ctrl)
                {
                    // Clicking toggles the menu; selecting an item also collapses it through
                    // selectItemAction.
                    this.Expanded = !this.Expanded;
                });
        }

        public void SetItemHeight(float height)
        {
            Menu.SetItemHeight(height);
        }

        public void ArrangeItems()
        {
            // Could throw error in theory...
            var style = Menu.CascadedStyle;

            // The width starts at 5 and the button or item width is added to it.
            Menu.Style.Width = 5;

            if(OverrideMenuWidth)
            {
                // Uses this button's rendered width, so the menu lines up with the button.
                Menu.Style.Width += RenderStyle.Width;
            }
            else
            {
                Menu.Style.Width += WidestItem();
            }

            Menu.ArrangeItems();

            // The height is set to the full content here; Expanded cuts it down again to fit the
            // screen.
            Menu.Style.Height = Menu.ContentHeight;

            FlagStylesOnAllBelow();
        }

        private float WidestItem()
        {
            float width = 0;
            for (int i = 0; i < Items.Count; i++)
            {
                var w = Items[i].ContentWidth;
                if (w > width)
                    width = w;
            }
            return width;
        }

        public Control AddItem(string textValue)
        {
            var ret = Menu.AddItem(textValue);
            // The menu is laid out again after every added item, so adding many items repeats the
            // whole layout each time.
            ArrangeItems();
            return ret;
        }
        public Control AddItem(Control item)
        {
            var ret = Menu.AddItem(item);
            ArrangeItems();
            return ret;
        }

        private void selectItemAction(Control item)
        {
            // Shows the selection as an inert copy filling the button: disabled, not selectable,
            // and letting the mouse through so clicks still reach the button.
            this.SelectedDisplay = new ListItem();
            this.SelectedDisplay.CopyFrom(item);
            this.SelectedDisplay.State = ClickState.Normal;
            this.SelectedDisplay.Enabled = false;
            this.SelectedDisplay.Selectable = false;
            this.SelectedDisplay.IsSelected = false;

            this.SelectedDisplay.Style.MouseThrough = true;
            this.SelectedDisplay.Style.Location = Scalar2.Zero;
            this.SelectedDisplay.Style.Size = Scalar2.Pct(1);
            this.SelectedDisplay.Style.Border = Border.None;
            // The display of any earlier selection is not removed here, so selecting again adds
            // another copy on top.
            this.Add(SelectedDisplay);

            Expanded = false;
            DeactivateInitialText();
        }
        private void deselectItemAction(Control item)
        {
            if (SelectedDisplay != null)
                SelectedDisplay.Destroy();
            // Initial text shows again only when nothing is selected and InitialText is not empty.
            ActivateInitialText();
        }

        private void updateAction(Control item)
        {
            if (Expanded)
            {
                // We must check our full selector on the GUI screen, because we removed it from the control tree
                // So our normal update won't fire.
                if (!Visible || GetFullSelector().Get(Control.GUI.Screen) == null)
                {
                    Expanded = false;
                }
            }
        }

        public ListView CreateMenu()
        {
            Menu = new ListView();
            Menu.Style.SelectionMode = SelectionMode.Single;
            Menu.Style.OverflowY = OverflowMode.Scroll;

            // Absolute layout keeps ListView from overriding the size and position set by the
            // dropdown.
            Menu.LayoutMode = XEL.GUI.LayoutMode.Absolute; // Dont change style of self

            // These handlers are bound to this instance; a new call makes a fresh menu and leaves
            // the old one wired.
            Menu.Events.Add("SelectItem", new ControlEventHandler(selectItemAction));
            Menu.Events.Add("DeselectItem", new ControlEventHandler(deselectItemAction));
            Menu.Events.Add("Update", new ControlEventHandler(updateAction)); // Must be listening to our associated ListView

            Menu.Visible = false; // Starts out with its back to us...

            return Menu;
        }
        
        protected void ActivateInitialText()
        {
            if (!string.IsNullOrEmpty(InitialText))
            {
                if(Selected.Count == 0)
                {
                    Style.TextValue = InitialText;
                }
            }
        }
        protected void DeactivateInitialText()
        {
            // Clearing the text lets the selection display show by itself.
            Style.TextValue = "";
        }
    }
}
