/*
 * Panel adds or removes its own scroll bars on each update, based on its overflow style and
 * content size. While a vertical bar exists, it reserves right padding equal to the bar's grip
 * width. It also scrolls vertically on the mouse wheel. ListView stacks its non-frame children top
 * to bottom at full width and can force one height on every item, including items added later. It
 * re-arranges the items after each layout pass and each add.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace XEL.GUI.Controls
{
    /// <summary>
    /// A Panel is just a Label with added functionality to regulate and create scrollbars
    /// on itself if it is required to by it related style properties (OverflowX|Y).
    /// </summary>
    public class Panel : Label
    {
        public ScrollBarX ScrollBarX;
        public ScrollBarY ScrollBarY;
        /// <summary>
        /// Holds the exact amount this panel has added to Style.PaddingRight for the vertical bar,
        /// so that amount can be taken back out exactly.
        /// </summary>
        float _sbYAppliedPadding;
        public virtual void RegulateScrollBars()
        {
            // The vertical bar is handled first, so its padding is already applied when the
            // horizontal check runs.
            AddScrollBarY();
            AddScrollBarX();
        }
        public void AddScrollBarX()
        {
            // Whether a bar is present is judged from Children, not from the ScrollBarX field.
            bool sbXCurrentlyAdded = Children.Any(c => c is ScrollBarX);
            bool sbXShouldBeAdded = this.CascadedStyle.OverflowX == OverflowMode.Scroll;
            if (sbXShouldBeAdded)
            {
                // A bar is needed only when the content is wider than the rendered width. Equal
                // widths need none.
                bool sBarXJustNeeded = this.ContentWidth > RenderStyle.Width;
                if (!sbXCurrentlyAdded)
                {
                    if (sBarXJustNeeded)
                    {
                        Add(ScrollBarX = new ScrollBarX());
                    }
                }
                // This uses the presence flag taken before the add above, so a bar added in this
                // call is not removed in the same call.
                if (sbXCurrentlyAdded && !sBarXJustNeeded)
                {
                    ScrollBarX.Destroy();
                    ScrollBarX = null;
                }
            }
            else if (sbXCurrentlyAdded && !sbXShouldBeAdded)
            {
                ScrollBarX.Destroy();
                ScrollBarX = null;
            }
        }
        public void AddScrollBarY()
        {
            bool sbYCurrentlyAdded = Children.Any(c => c is ScrollBarY);
            bool sbYShouldBeAdded = this.CascadedStyle.OverflowY == OverflowMode.Scroll;
            if (sbYShouldBeAdded)
            {
                bool sBarYJustNeeded = this.ContentHeight > RenderStyle.Height;
                if (!sbYCurrentlyAdded)
                {
                    if (sBarYJustNeeded)
                    {
                        Add(ScrollBarY = new ScrollBarY());
                        // The padding is reserved as soon as the bar exists.
                        ApplyScrollBarYPadding();
                    }
                }
                if (sbYCurrentlyAdded && !sBarYJustNeeded)
                {
                    ScrollBarY.Destroy();
                    ScrollBarY = null;
                    ApplyScrollBarYPadding();
                }
            }
            else if (sbYCurrentlyAdded && !sbYShouldBeAdded)
            {
                ScrollBarY.Destroy();
                ScrollBarY = null;
                ApplyScrollBarYPadding();
            }
        }
        /// <summary>
        /// Swaps the previously reserved amount for the grip's current width. For example, with 0
        /// reserved and a grip 12 wide, PaddingRight grows by 12. If the grip later measures 14,
        /// the code subtracts 12 and adds 14. With no bar, the reservation is removed.
        /// </summary>
        private void ApplyScrollBarYPadding()
        {
            bool didChange = false;
            if (ScrollBarY == null)
            {
                if (_sbYAppliedPadding != 0)
                {
                    Style.PaddingRight -= (Scalar)_sbYAppliedPadding;
                    _sbYAppliedPadding = 0;
                    didChange = true;
                }
            }
            else
            {
                if (_sbYAppliedPadding != ScrollBarY.Grip.RenderStyle.Width)
                {
                    Style.PaddingRight -= (Scalar)_sbYAppliedPadding;
                    _sbYAppliedPadding = (float)ScrollBarY.Grip.RenderStyle.Width;
                    Style.PaddingRight += (Scalar)_sbYAppliedPadding;
                    didChange = true;
                }
            }
            // Only when the padding changed are the descendants flagged to recompute text, changes
            // and attachment.
            if (didChange)
            {
                FlagTextRecomputeOnAllBelow();
                FlagChangesOnAllBelow();
                FlagNeedsAttachmentOnAllBelow(); 
            }
        }
        public override void Update(float timeInSec)
        {
            RegulateScrollBars();

            base.Update(timeInSec);

            // This runs again after the base update, so the padding follows the grip width as it
            // stands after this frame's update.
            ApplyScrollBarYPadding();
        }
        public override void WatchMouseInput(ref bool keepGoing)
        {
            // The wheel is honoured only with Scroll overflow and only while the pointer is inside
            // the display rectangle.
            if (RenderStyle.OverflowY == OverflowMode.Scroll) {
                ScalarRectangle displayRect = DisplayRectangle;
                if (displayRect.Contains(Xel.Input.Mouse.Current.Point)) {
                    int deltaScroll = Xel.Input.Mouse.Delta.Scroll;
                    if (deltaScroll != 0)
                    {
                        // Each wheel unit moves 20, and a positive delta scrolls toward the top.
                        // For example, ScrollY 100 with delta 2 gives 60. With content 500 high
                        // and display 300, the maximum is 200. When the content fits, the maximum
                        // is 0.
                        float scrollTo = Style.ScrollY - deltaScroll * 20;
                        float scrollMax = MathHelper.Clamp(ContentHeight - DisplayRectangle.Height, 0, float.MaxValue);
                        Style.ScrollY = MathHelper.Clamp(scrollTo, 0, scrollMax);
                        FlagCascadedOnAllBelow();
                    }
                }
            }
            // Mouse input is passed to the base whether or not the wheel scrolled.
            base.WatchMouseInput(ref keepGoing);
        }
    }
    public class ListView : Panel
    {
        /// <summary>
        /// This stays null until SetItemHeight is called, and AddItem applies it to new items from
        /// then on.
        /// </summary>
        private float? newItemHeight;
        public List<Control> Items
        {
            get {
                // Each call builds a new list, so adding to it or removing from it does not change
                // the children.
                return new List<Control>(from ctrl in Children
                                         where !ctrl.Style.IsFrameChild
                                         select ctrl);
            }
        }

        public void SetItemHeight(float height)
        {
            newItemHeight = height;
            // Applies to every item, not to frame children such as the scroll bars, and is
            // remembered for items added later.
            for (int i = 0; i < Children.Count; i++) { 
                if (!Children[i].Style.IsFrameChild)
                    Children[i].Style.Height = (Scalar)height;
            }
        }
        public override void Layout()
        {
            base.Layout();
            // Items are arranged after the base layout so their positions take the place of
            // whatever the base layout set.
            ArrangeItems();
        }
        public void ArrangeItems()
        {
            // Each item's top is the previous item's margin-box bottom. Frame children such as
            // scroll bars are skipped and take no space.
            float bottomYAccum = 0;
            for (int i = 0; i < Children.Count; i++) {
                Control child = Children[i];
                if (!child.Style.IsFrameChild) {
                    child.Style.X = 0;
                    child.Style.Y = (Scalar)bottomYAccum;
                    child.Style.Width = Scalar.Pct(1f);
                    bottomYAccum = Children[i].CascadedStyle.MarginBox.Bottom;
                }
            }
            FlagStylesOnAllBelow();
        }
        public Control AddItem(string textValue)
        {
            // AddItem(Control) already arranges the items, so this overload arranges them a second
            // time.
            ListItem item = new ListItem();
            item.Style.TextValue = textValue;
            AddItem(item);
            ArrangeItems();
            return item;
        }
        public Control AddItem(Control item)
        {
            // Every added item is made selectable, whatever it was before.
            item.Style.Selectable = true; 

            if (newItemHeight != null) {
                item.Style.Height = (Scalar)newItemHeight.Value;
            }
            Add(item);
            ArrangeItems();
            return item;
        }
    }
}
