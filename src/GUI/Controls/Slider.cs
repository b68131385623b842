/*
 * Slider is a meter with a track and a draggable grip. Dragging the grip sets the value, setting
 * the value moves the grip, and dropping the grip snaps the value to Steps equal divisions.
 * SliderX and SliderY supply the horizontal and vertical geometry: on each update they derive the
 * grip's drag box from the track's rendered rectangle, and a mouse-down on the slider jumps the
 * value to the pointer. ScrollBarX and ScrollBarY are frame-child sliders whose value and maximum
 * follow the parent's scroll offset and overflow, and which scroll the parent when their value is
 * set.
 */
using System;
using Microsoft.Xna.Framework;


namespace XEL.GUI.Controls
{
    public abstract class Slider : Meter
    {
        public static readonly string EVENT_SLIDER_JUMP = "SliderJump";
        public static readonly string GRIP_GROUP = "slider-grip";
        public static readonly string TRACK_GROUP = "slider-track";

        public Grip Grip { get; set; }
        public Control Track { get; set; }
        /// <summary>
        /// Set at construction and cleared by the first Update, which re-applies the value once the
        /// track has rendered sizes.
        /// </summary>
        private bool justCreated;
        protected abstract float ValueByGripLoc();
        protected abstract float GripLocByValue();
        public abstract void PositionGrip();
        public int Steps { get; set; }

        /// <summary>
        /// Every value change repositions the grip through the orientation-specific PositionGrip.
        /// </summary>
        public override float Value
        {
            get { return CascadedStyle.NumValue; }
            set {
                base.Value = value;
                PositionGrip();
            }
        }

        /// <summary>
        /// The default range is 0 to 1, starting at 0.
        /// </summary>
        protected Slider()
            : this(0, 0, 1)
        {
        }
        protected Slider(float startVal, float min, float max)
        {
            // Create is virtual, so the SliderX and SliderY overrides run here, before their own
            // constructor bodies.
            Create();
            // These values are written straight to Style, which bypasses the Value setter, so the
            // grip is first placed by the first Update.
            Style.NumMin = min;
            Style.NumMax = max;
            Style.NumValue = startVal;
            Grip.Events.Invoke("MouseLeftClick", Grip);
            justCreated = true;
        }
        protected virtual void Create()
        {
            Track = new Control() { Group = TRACK_GROUP };
            // Clicks pass through the thin track to the slider, which jumps the grip.
            Track.Style.MouseThrough = true;
            Add(Track);

            Grip = new Grip() { Group = GRIP_GROUP };
            Grip.Style.DragMove = true;
            Grip.Style.DragRelative = true;
            // While the grip is dragged, the value is read back from the grip's rendered position.
            Grip.Events.WhileDrag += MoveOnDrag;
            // On drop, the value snaps first and the grip then moves to the snapped position.
            Grip.Events.OnDrop += (ctrl) =>
            {
                (ctrl.Parent as Slider).SnapToSteps();
                (ctrl.Parent as Slider).PositionGrip();
            };
            Add(Grip);
        }
        protected void MoveOnDrag(Control dragger)
        {
            ValueGrip();
        }
        public void SnapToSteps()
        {
            // With Steps at zero or below, the value is left unsnapped.
            if (Steps > 0) {
                float snap = 0;
                float prevSmallest = 0;

                // Walks the points 0, 1/Steps and so on up to 1, and stops once the distance
                // starts to grow. With Steps 4 and a value of 0.6, the distances are 0.6, 0.35,
                // 0.1 and then 0.15, so the loop breaks and the snap is 0.5. prevSmallest holds
                // the previous step, not the nearest one.
                for (int i = 0; i <= Steps; i++) {
                    float thisStep = 1.0f / Steps * i;
                    float thisDiff = Math.Abs(NormalizedValue - thisStep);
                    float prevDiff = Math.Abs(NormalizedValue - prevSmallest);
                    if (thisDiff < prevDiff)
                    {
                        snap = thisStep;
                    }
                    // Skip out once we find a valid step
                    else if (prevDiff < thisDiff) {
                        break;
                    }
                    prevSmallest = thisStep;
                }
                // Snap!
                NormalizedValue = snap;
            }
        }
        protected static float ValueByGripLocBase(float trackSize, float trackLoc, float gripLoc, float gripSize)
        {
            // Gives the grip centre's offset from the track start as a fraction of the track size.
            // With trackLoc 10, size 200, a grip at 100 and gripSize 20, the result is (100 + 10 -
            // 10) / 200 = 0.5. The callers pass 0 for gripSize.
            return (gripLoc + gripSize / 2 - trackLoc) / trackSize;
        }
        protected float GripLocByValueBase(float trackSize, float trackLoc, float parentLoc, float gripSize)
        {
            // This is the inverse, relative to the slider's own position. With trackLoc 50,
            // parentLoc 40, gripSize 0, size 200 and a normalized value of 0.25, the result is 10
            // + 50 = 60.
            float gripStart = trackLoc - parentLoc - gripSize/2;
            return gripStart + (this.NormalizedValue * trackSize);
        }
        #region Implementation

        public override void Update(float timeInSec)
        {
            base.Update(timeInSec);

            if (justCreated) {
                justCreated = false;
                // Reassigning the value runs the setters, which clamp it and call PositionGrip now
                // that the sizes are known.
                NormalizedValue = NormalizedValue;
            }
        }
        
        public void ValueGrip()
        {
            float percent = ValueByGripLoc();
            // Meter's setter assigns the virtual Value, so the overrides still run: the grip is
            // repositioned, and a scroll bar scrolls its parent.
            base.NormalizedValue = percent;
        }
        #endregion
    }
    public class SliderX : Slider
    {
        public SliderX() : base() { }

        protected override void Create()
        {
            base.Create();
            Grip.Style.DraggableX = true;
            // Clicks that pass through the track also reach this handler.
            this.Events.OnMouseLeftDown += OnTrackClick;
        }
        protected void OnTrackClick(Control clicked)
        {
            ScalarRectangle dragBox = Grip.Style.DragBox;
            // The pointer X minus half the grip width is treated as the grip's left edge, so the
            // value lands with the grip centred under the pointer.
            float percentX = SliderX.ValueByGripLocBase(dragBox.Width, Grip.Style.DragBox.X, ((Scalar)Xel.Input.Mouse.Current.X - Grip.RenderStyle.Width / 2f), 0);
            NormalizedValue = percentX;
            Events.Invoke(EVENT_SLIDER_JUMP, this);
        }
        protected override float ValueByGripLoc()
        {
            ScalarRectangle dragBox = Grip.Style.DragBox;
            return SliderX.ValueByGripLocBase(dragBox.Width, Grip.Style.DragBox.X, Grip.RenderStyle.X, 0);
        }
        protected override float GripLocByValue()
        {
            return GripLocByValueBase(Grip.Style.DragBox.Width, Grip.Style.DragBox.X, RenderStyle.X, 0);
        }
        public override void PositionGrip()
        {
            Grip.Style.X = (Scalar)GripLocByValue();
        }
        public override void Update(float timeInSec)
        {
            // The drag box is refreshed before the base update, so the first-update repositioning
            // uses the current track geometry.
            SetDragBox();
            base.Update(timeInSec);
        }
        protected virtual void SetDragBox() {
            // Example: a track at x 10 and 200 wide with a grip 20 wide gives a drag box at x 8
            // and 184 wide (200 - 20 + 4).
            ScalarRectangle dragBox = Track.RenderStyle.Rectangle;
            // Adjust drag style property by tracksize, no going over
            dragBox.Width -= Grip.RenderStyle.Width;
            dragBox.Width += 4;
            dragBox.X -= 2;
            // The drag box is assigned only when it differs from the current one.
            if (Grip.Style.DragBox != dragBox)
            {
                Grip.Style.DragBox = dragBox;
            }
        }
    }
    public class ScrollBarX : SliderX
    {
        /// <summary>
        /// Setting the value also scrolls the parent by the normalized amount.
        /// </summary>
        public override float Value
        {
            get { return base.Value; }
            set {
                base.Value = value;
                ScrollParentWithValue();
            }
        }
        public ScrollBarX() : base() {
            // Marking it a frame child keeps it out of ListView items and their stacking.
            Style.IsFrameChild = true;
        }
        public override void Update(float timeInSec)
        {
            if (Parent != null) {
                // Writing through base.Value mirrors the parent's scroll offset without calling
                // ScrollParentWithValue back.
                if (Value != Parent.Style.ScrollX) {
                    base.Value = Parent.Style.ScrollX;
                }

                // The maximum is the overflow width. For example, content 800 wide in a 300-wide
                // display gives 500.
                if (MaxValue != (Parent.ContentWidth - Parent.DisplayRectangle.Width)) {
                    MaxValue = Parent.ContentWidth - Parent.DisplayRectangle.Width;
                }
            }
            base.Update(timeInSec);
        }
        public void ScrollParentWithValue()
        {
            if (Parent != null)
            {
                // The parent receives a fraction from 0 to 1, not a pixel offset.
                Parent.ScrollX(this.NormalizedValue);
            }
        }
    }
    public class SliderY : Slider
    {
        public SliderY() : base() { }

        #region Implementation
        protected override void Create()
        {
            base.Create();
            Grip.Style.DraggableY = true;
            this.Events.OnMouseLeftDown += OnTrackClick;
        }
        protected void OnTrackClick(Control clicked)
        {
            ScalarRectangle dragBox = Grip.Style.DragBox;
            // This mirrors SliderX on the vertical axis, using the pointer Y minus half the grip
            // height.
            float percentY = SliderY.ValueByGripLocBase(dragBox.Height, Grip.Style.DragBox.Y, ((Scalar)Xel.Input.Mouse.Current.Y - Grip.RenderStyle.Height / 2f), 0f);
            NormalizedValue = percentY;
            Events.Invoke(EVENT_SLIDER_JUMP, this);
        }
        protected override float ValueByGripLoc()
        {
            ScalarRectangle dragBox = Grip.Style.DragBox;
            return SliderY.ValueByGripLocBase(dragBox.Height, Grip.Style.DragBox.Y, Grip.RenderStyle.Y, 0);
        }
        protected override float GripLocByValue()
        {
            return GripLocByValueBase(Grip.Style.DragBox.Height, Grip.Style.DragBox.Y, RenderStyle.Y, 0);
        }
        public override void PositionGrip()
        {
            Grip.Style.Y = (Scalar)GripLocByValue();
        }
        public override void Update(float timeInSec)
        {
            SetDragBox();
            base.Update(timeInSec);
        }
        protected virtual void SetDragBox()
        {
            ScalarRectangle dragBox = Track.RenderStyle.Rectangle;
            // Adjust drag style property by tracksize, no going over
            dragBox.Height -= Grip.RenderStyle.Height;
            dragBox.Height += 4;
            dragBox.Y -= 2;
            if (Grip.Style.DragBox != dragBox)
            {
                Grip.Style.DragBox = dragBox;
            }
        }
        #endregion
    }
    public class ScrollBarY : SliderY
    {
        public override float Value
        {
            get { return base.Value; }
            set {
                base.Value = value;
                ScrollParentWithValue();
            }
        }
        public ScrollBarY() : base() {
            Style.IsFrameChild = true;
        }
        public override void Update(float timeInSec)
        {
            if (Parent != null) {
                // As in ScrollBarX, writing through base.Value follows the parent's ScrollY
                // without scrolling it back.
                if (Value != Parent.Style.ScrollY) {
                    base.Value = Parent.Style.ScrollY;
                }

                // The maximum is the content height minus the display height.
                if (MaxValue != (Parent.ContentHeight - Parent.DisplayRectangle.Height)) {
                    MaxValue = Parent.ContentHeight - Parent.DisplayRectangle.Height;
                }
            }
            base.Update(timeInSec);
        }
        public void ScrollParentWithValue()
        {
            if (Parent != null)
            {
                Parent.ScrollY(this.NormalizedValue);
            }
        }
    }
}
