/*
 * Models one node of a GUI tree that updates, paints, draws and reacts to the mouse each frame,
 * with its look resolved through three style stages. The control's own Style is folded with the
 * system, global and screen themes into a cascaded style. The cascade is copied and laid out into
 * a render style, and the render style drives the painting layers. Each stage is recomputed lazily
 * from the flags NeedAttachment, Style.Changed, CascadedStyle.Changed and NeedsRepaint. Update
 * walks the tree parent first, and Paint and Draw descend the same way, with Draw passing down
 * scissor rectangles taken from the parents' overflow. Every control shares one static GUIManager
 * holding the focus holder, drag target, themes and performance monitors, so focus, drag and
 * selection on one control affect the others.
 */
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XEL.Input;
using XEL.GUI.Debug;
using XEL.GUI.Layers;

namespace XEL.GUI
{
    /// <summary>
    /// Every instance reads and writes the same static GUI manager, so it must be set before
    /// Update, Draw, focus or drag calls, all of which dereference it.
    /// </summary>
    public class Control
    {
        //Game pointer.

        public static GUIManager GUI { get; set; }

        //Basic stuff.
        protected string _name;
        /// <summary>
        /// The name, group, mouse state, selection and enabled flag all feed GetIndividualSelector,
        /// directly or through Flags. Each of their setters raises NeedAttachment, so the next
        /// cascade update reassembles the themes for this control instead of taking the fast copy
        /// path.
        /// </summary>
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                _name = value;
                NeedAttachment = true;
            }
        }

        protected string _group;
        public string Group
        {
            get
            {
                return _group;
            }
            set
            {
                _group = value;
                NeedAttachment = true;
            }
        }

        /// <summary>
        /// Splits Group on single spaces, so "button primary" gives two entries and an empty group
        /// gives one empty entry. The setter joins with single spaces and goes through Group, so it
        /// also raises NeedAttachment.
        /// </summary>
        public string[] Groups
        {
            get
            {
                return Group.Split(' ');
            }
            set
            {
                Group = string.Join(" ", value);
            }
        }

        protected ClickState _mouseState;
        /// <summary>
        /// Only an actual change raises NeedAttachment, so the repeated Normal assignments
        /// WatchMouseInput makes while keepGoing is false do not force a theme reassembly every
        /// frame.
        /// </summary>
        public ClickState State
        {
            get
            {
                return _mouseState;
            }
            set
            {
                if (_mouseState != value)
                {
                    NeedAttachment = true;
                    _mouseState = value;
                }
            }
        }

        public LayoutMode LayoutMode;
        /// <summary>
        /// The getter picks one base flag from State (Hover, Active, otherwise Normal) and ORs in
        /// Disabled, Select and Focus, so a hovered, selected control yields Hover | Select. The
        /// setter is not the reverse. It resets State to Normal, only ever sets IsSelected to true,
        /// and focuses only when the Focus bit is present; the Disabled bit has no effect.
        /// </summary>
        public virtual ControlFlags Flags
        {
            get
            {
                ControlFlags f;
                switch (State)
                {
                    case ClickState.Hover:
                        f = ControlFlags.Hover;
                        break;
                    case ClickState.Active:
                        f = ControlFlags.Active;
                        break;
                    default:
                        f = ControlFlags.Normal;
                        break;
                }
                if (Disabled)
                    f |= ControlFlags.Disabled;
                if (IsSelected)
                    f |= ControlFlags.Select;
                if (IsFocused)
                    f |= ControlFlags.Focus;
                return f;
            }
            set
            {
                State = ClickState.Normal;
                if ((value & ControlFlags.Select) == ControlFlags.Select)
                    IsSelected = true;
                if ((value & ControlFlags.Focus) == ControlFlags.Focus)
                    Focus();
            }
        }

        /// <summary>
        /// When false, ToInputList leaves out this control together with its whole subtree.
        /// </summary>
        public bool AcceptsInput { get; set; }

        /// <summary>
        /// When false, a release that would count as a double click is reported as a single click
        /// instead.
        /// </summary>
        public bool AcceptsDoubleClick { get; set; }

        /// <summary>
        /// Reading goes through CascadedStyle, which may recompute the cascade, so themes can hide
        /// the control. Writing sets only the control's own Style, which ReAttachCascadedStyle
        /// applies after all themes.
        /// </summary>
        public bool Visible
        {
            get
            {
                return CascadedStyle.Visible;
            }
            set
            {
                Style.Visible = value;
            }
        }

        //Tree stuff.

        Control _parent;
        /// <summary>
        /// Assigning Parent directly does not touch any Children list or flag reattachment; Add and
        /// Remove keep both sides in step.
        /// </summary>
        public Control Parent
        {
            get
            {
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }

        protected List<Control> _children;
        /// <summary>
        /// Created on first access, so the recursive walks below never see a null list. Replacing
        /// the list through the setter does not update the children's Parent.
        /// </summary>
        public List<Control> Children
        {
            get
            {
                if (_children == null)
                    _children = new List<Control>();
                return _children;
            }
            set
            {
                _children = value;
            }
        }

        //Graphics.

        protected PaintLayerStack _texture; //Texture layers.
        /// <summary>
        /// Lazily created holder of the paint layers. ComputeLayers rebuilds its layers from the
        /// render style, Update advances it, PaintLayers paints it, DrawPaint draws it and Destroy
        /// disposes it.
        /// </summary>
        public PaintLayerStack Painting
        {
            get
            {
                if (_texture == null)
                    _texture = new PaintLayerStack();
                return _texture;
            }
            set
            {
                _texture = value;
            }
        }

        /// <summary>
        /// Starts true, so the first render-style build rebuilds the layers. ComputeRenderStyle
        /// raises it for any change other than a pure move, and ComputeLayers clears it.
        /// </summary>
        bool NeedsRepaint = true; //Indicator that texture layers must be re-painted.

        protected ControlEvents _events;
        /// <summary>
        /// Lazily created event table; every Invoke below uses a string event name. CopyFrom gives
        /// the copy its own table built from the source's.
        /// </summary>
        public ControlEvents Events
        {
            get
            {
                if (_events == null)
                    _events = new ControlEvents();
                return _events;
            }
            set
            {
                _events = value;
            }
        }


        //Style stuffs.

        protected Style _style;
        /// <summary>
        /// The setter binds the given style to this control, forces its type to Control and marks
        /// it changed, so the next UpdateCascadedStyle picks it up. CopyFrom relies on this to take
        /// over a copied style.
        /// </summary>
        public Style Style
        {
            get
            {
                if (_style == null)
                    _style = new Style(this) { Type = StyleType.Control };
                return _style;
            }
            set
            {
                _style = value;
                _style.Owner = this;
                _style.Type = StyleType.Control;
                _style.Changed = true;
            }
        }

        //In-Place
        protected Style _cascadedStyle; //Final conglomerate style with all stylesheets, themes, and control styles attached. 

        //Styles
        public Style CascadedStyle
        {
            // Each read may rebuild the cascade first; the Clean accessors below read the cached
            // value without that step.
            get
            {
                UpdateCascadedStyle();
                return _cascadedStyle;
            }
        }

        //No-Expression Style.
        protected Style _renderStyle; //Reduced final style that is actually used in the control to render stuff. It copies the cascaded style but with additional values stuffed in from CSS reduction.

        /// <summary>
        /// Reading first refreshes the cascade, through UpdateRenderStyle's check of
        /// CascadedStyle.Changed, and then the render style. DisplayRectangle, FrameBox and the
        /// layout readers therefore see values rebuilt whenever the cascade has changed.
        /// </summary>
        public Style RenderStyle
        {
            get
            {
                UpdateRenderStyle();
                return _renderStyle;
            }
        }

        /// <summary>
        /// Starts true, so the first cascade computation runs a full reattachment rather than the
        /// fast copy path. Add also raises it on a whole added subtree.
        /// </summary>
        protected bool NeedAttachment = true; //Indicator for style system that it should attempt reattachment.

        /// <summary>
        /// Raw access to the cached cascade with no update. It stays null until something first
        /// computes the cascade.
        /// </summary>
        internal Style CascadedStyleClean
        {
            get
            {
                return _cascadedStyle;
            }
            set
            {
                _cascadedStyle = value;
            }
        }

        /// <summary>
        /// Raw access to the render style, which is null until the first ComputeRenderStyle.
        /// </summary>
        internal Style RenderStyleClean
        {
            get
            {
                return _renderStyle;
            }
            set
            {
                _renderStyle = value;
            }
        }

        /// <summary>
        /// The laid-out rectangle, after Layout has added the parent offset. Painting, drawing and
        /// the outside-parent tests all use it.
        /// </summary>
        public ScalarRectangle DisplayRectangle
        {
            get
            {
                return RenderStyle.Rectangle;
            }
        }

        /// <summary>
        /// Narrows the frame box by the parent's clip when the parent's Overflow fails the
        /// OrEquals(Visible) test, and through it by the unbroken chain of clipping ancestors
        /// above; otherwise the frame box is clipped only to the screen. A null intersection means
        /// no overlap and yields ScalarRectangle.Empty.
        /// </summary>
        public ScalarRectangle ClipRectangle
        {
            get
            {
                ScalarRectangle parentClipRect;
                if (Parent != null && !Parent.RenderStyle.Overflow.OrEquals(OverflowMode.Visible))
                    parentClipRect = Parent.ClipRectangle;
                else parentClipRect = new ScalarRectangle(0, 0, Xel.Graphics.ScreenWidth, Xel.Graphics.ScreenHeight);

                var clipped = MathExtensions.Intersect(FrameBox, parentClipRect);
                if (clipped == null) return ScalarRectangle.Empty;

                return (ScalarRectangle)clipped;
            }
        }

        /// <summary>
        /// Virtual so a subclass can change the box used for clipping and mouse hits; by default it
        /// is the render style's border box.
        /// </summary>
        public virtual ScalarRectangle FrameBox
        {
            get
            {
                return RenderStyle.BorderBox;
            }
        }

        /// <summary>
        /// Read from the cascade, so themes can make a control focusable. While it is false, Focus
        /// does nothing and UnFocus leaves the holder in place.
        /// </summary>
        public bool Focusable
        {
            get
            {
                return CascadedStyle.Focusable;
            }
            set
            {
                Style.Focusable = value;
            }
        }

        //Focus Stuffs
        public bool IsFocused
        {
            // True only for the single control held in GUI.FocusHolder. Setting false calls
            // UnFocus with no successor.
            get
            {
                return (GUI.FocusHolder == this);
            }
            set
            {
                if (value)
                {
                    Focus();
                }
                else
                {
                    UnFocus(null);
                }
            }
        }
        /// <summary>
        /// The control's location minus the mouse position when the drag started; MoveXOnDrag and
        /// MoveYOnDrag use it to recover the grab point.
        /// </summary>
        Vector2 dragRelStart;

        /// <summary>
        /// The drag flags are read from the cached cascade without recomputing it. Writes go to the
        /// control's own style and reach these getters after the next cascade update.
        /// </summary>
        public Bool2 Draggable
        {
            get
            {
                return CascadedStyleClean.Draggable;
            }
            set
            {
                Style.Draggable = value;
            }
        }

        public bool DraggableX
        {
            get
            {
                return CascadedStyleClean.DraggableX;
            }
            set
            {
                Style.DraggableX = value;
            }
        }

        public bool DraggableY
        {
            get
            {
                return CascadedStyleClean.DraggableY;
            }
            set
            {
                Style.DraggableY = value;
            }
        }

        /// <summary>
        /// At most one control drags at a time, because TryStartDragging needs an empty drag
        /// target.
        /// </summary>
        public bool IsDragging
        {
            get
            {
                return (GUI.DragTarget == this);
            }
        }

        //Select Stuff
        public List<Control> SelectedChildren
        {
            // Builds a new list on each read, from direct children only; grandchildren are not
            // searched.
            get
            {
                var list = new List<Control>();
                for (var i = 0; i < Children.Count; i++)
                    if (Children[i].IsSelected)
                        list.Add(Children[i]);
                return list;
            }
        }

        /// <summary>
        /// ORs the cached cascade with the control's own style, so setting Selectable takes effect
        /// before the cascade has picked up the change.
        /// </summary>
        public bool Selectable
        {
            get
            {
                return CascadedStyleClean.Selectable || Style.Selectable;
            }
            set
            {
                Style.Selectable = value;
            }
        }

        protected bool _selected;
        /// <summary>
        /// Raises NeedAttachment because selection is part of Flags. Select and Deselect go through
        /// here and also fire events; this setter alone fires none.
        /// </summary>
        public bool IsSelected
        {
            get
            {
                return _selected;
            }
            set
            {
                _selected = value;
                NeedAttachment = true;
            }
        }

        //Enabled Stuff
        protected bool _enabled = true;
        /// <summary>
        /// Raises NeedAttachment because Disabled is part of Flags. WatchMouseInput ignores a
        /// disabled control, and DragDrop skips it as a receiver.
        /// </summary>
        public bool Enabled
        {
            get
            {
                return _enabled;
            }
            set
            {
                _enabled = value;
                NeedAttachment = true;
            }
        }

        /// <summary>
        /// An inverted view of Enabled; writing it goes through Enabled's setter, so it also raises
        /// NeedAttachment.
        /// </summary>
        public bool Disabled
        {
            get
            {
                return !Enabled;
            }
            set
            {
                Enabled = !value;
            }
        }

        public Control() : this("", "")
        {
        }
        public Control(string name) : this(name, "")
        {
        }
        /// <summary>
        /// Name and Group go through their setters, raising NeedAttachment. The fresh Style
        /// replaces any lazily created default, and input and double clicks start accepted.
        /// </summary>
        public Control(string name, string group)
        {
            Name = name;
            Group = group;
            AcceptsInput = true;
            AcceptsDoubleClick = true;
            Style = new Style(this);
        }

        /// <summary>
        /// Copies name, group, mouse state, a copy of the style, a copy of the event table, layout
        /// mode and input flags. Parent, children, selection, the enabled flag and painting are not
        /// copied. Because the style goes through the Style setter, the copied style is bound to
        /// this control.
        /// </summary>
        public virtual void CopyFrom(Control c)
        {
            Name = c.Name;
            Group = c.Group;
            State = c.State;
            Style = new Style(c.Style);
            Events = new ControlEvents(c.Events);
            LayoutMode = c.LayoutMode;
            AcceptsInput = c.AcceptsInput;
            AcceptsDoubleClick = c.AcceptsDoubleClick;
        }

        /// <summary>
        /// Builds a plain Control, so a subclass overrides this to keep its own type; children are
        /// not copied.
        /// </summary>
        public virtual Control CopyAlone()
        {
            var c = new Control();
            c.CopyFrom(this);
            return c;
        }

        public Control Find(ControlSelector selector)
        {
            return selector.Get(this);
        }

        /// <summary>
        /// Writes T's type name into the given selector before the lookup, so the caller's selector
        /// keeps that restriction afterwards.
        /// </summary>
        public T Find<T>(ControlSelector selector) where T : Control
        {
            selector.TypeName = typeof(T).Name;
            return (T)selector.Get(this);
        }

        public List<Control> FindAll(ControlSelector selector)
        {
            return selector.Filter(this);
        }

        /// <summary>
        /// Appends at the end, so the new child is updated, painted and drawn after its earlier
        /// siblings.
        /// </summary>
        public virtual Control Add(Control c)
        {
            c.Parent = this;
            // The parent takes part in theme selectors, so the added subtree is re-attached.
            c.NeedAttachment = true;
            c.FlagNeedsAttachmentOnAllBelow();
            Children.Add(c);
            return c;
        }

        /// <summary>
        /// Detaches from the parent, if any, and returns this for chaining; the control stays alive
        /// and can be added elsewhere.
        /// </summary>
        public virtual Control Remove()
        {
            if (Parent != null)
                Parent.Remove(this);
            return this;
        }

        /// <summary>
        /// List.Remove drops the first occurrence. The removed child keeps its own children, so the
        /// whole subtree leaves with it.
        /// </summary>
        public virtual Control Remove(Control c)
        {
            Children.Remove(c);
            c.Parent = null;
            // The removed child's style attachments go with it.
            StyleAttachments.Remove(c);
            return c;
        }

        /// <summary>
        /// Fires Destroy while the control is still attached, so handlers can still reach the
        /// parent. It then detaches, disposes the painting, destroys every descendant, releases the
        /// drag target if this control held it, and drops its style attachments.
        /// </summary>
        public virtual void Destroy()
        {
            Events.Invoke("Destroy", this);
            if (Parent != null)
                Parent.Remove(this);
            Painting.Dispose();
            DestroyChildren();
            if (GUI.DragTarget == this)
                GUI.DragTarget = null;
            StyleAttachments.Remove(this);
        }

        /// <summary>
        /// Each child's Destroy removes it from this list through Parent.Remove, which shrinks
        /// Count and ends the loop. Taking the last child each time avoids shifting the remaining
        /// entries.
        /// </summary>
        public void DestroyChildren()
        {
            while (Children.Count > 0)
                Children[Children.Count - 1].Destroy();
        }

        /// <summary>
        /// Runs the Update event, the three style stages and the painting update before recursing,
        /// so a parent's render style is settled before its children lay out against it. The
        /// monitors are started and stopped in pairs by key, and children's time falls outside this
        /// control's UpdateControl span.
        /// </summary>
        public virtual void Update(float timeInSec)
        {
            GUI.Performance.monitors["UpdateControl"].Start();
            GUI.Performance.monitors["UpdateEvent"].Start();
            Events.Invoke("Update", this);
            GUI.Performance.monitors["UpdateEvent"].Stop();
            GUI.Performance.monitors["StyleStages"].Start();
            UpdateStyleStages();
            GUI.Performance.monitors["StyleStages"].Stop();
            GUI.Performance.monitors["PaintingUpdate"].Start();
            Painting.Update();
            GUI.Performance.monitors["PaintingUpdate"].Stop();
            GUI.Performance.monitors["UpdateControl"].Stop();
            for (var i = 0; i < Children.Count; i++)
                Children[i].Update(timeInSec);
        }

        /// <summary>
        /// Parents paint before their children.
        /// </summary>
        public virtual void Paint()
        {
            PaintLayers();
            PaintChildren();
        }

        public virtual void PaintLayers()
        {
            GUI.Performance.monitors["PaintControl"].Start();
            Painting.Paint(DisplayRectangle);
            GUI.Performance.monitors["PaintControl"].Stop();
        }

        public virtual void PaintChildren()
        {
            for (var i = 0; i < Children.Count; i++)
                Children[i].Paint();
        }

        /// <summary>
        /// Skips both itself and its whole subtree when the parent clips an axis and this control
        /// lies wholly outside the parent on that axis. Invisible controls skip their subtree too.
        /// For example, a parent spanning x 0 to 100 that clips on x does not draw a child at x 120
        /// to 150, nor that child's children.
        /// </summary>
        public virtual void Draw(ScalarRectangle? clipRect)
        {
            if (Visible)
            {
                GUI.Performance.monitors["DrawControl"].Start();
                bool shouldDrawControl = true;

                //Override overflow mode with parent settings. Parent overflow controls its children.
                if (Parent != null)
                {
                    var parentStyle = Parent.CascadedStyle;
                    if (parentStyle.OverflowX != OverflowMode.Visible && IsOutsideParentX ||
                        parentStyle.OverflowY != OverflowMode.Visible && IsOutsideParentY)
                        shouldDrawControl = false;
                }

                //Draw if not completely out of range of the parent's viewable range.
                if (shouldDrawControl)
                    DrawPaint(clipRect, DisplayRectangle);
                GUI.Performance.monitors["DrawControl"].Stop();

                //Don't need to keep drawing children if they won't be visible outside their parent.
                if (shouldDrawControl)
                    DrawChildren();
            }
        }

        /// <summary>
        /// Wraps the layer drawing in its own SpriteBatch Begin and End. With a clip rectangle, it
        /// saves the device rasterizer state, enables scissor testing on both device and batch, and
        /// restores the saved state after End. Without one, the batch begins with only deferred
        /// sorting and alpha blending.
        /// </summary>
        protected void DrawPaint(ScalarRectangle? clipRect, ScalarRectangle container)
        {
            // CLIP RECT... OR NOT?
            RasterizerState r = null;
            if (clipRect.HasValue)
            {
                r = Xel.Graphics.Device.RasterizerState;
                Xel.Graphics.Device.RasterizerState = new RasterizerState() { ScissorTestEnable = true };
                Xel.Graphics.Device.ScissorRectangle = clipRect.Value;
                Xel.Graphics.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend, SamplerState.LinearClamp, DepthStencilState.None, new RasterizerState() { ScissorTestEnable = true });
            }
            else
            {
                Xel.Graphics.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
            }

            // PAINT!
            Painting.Draw(container);

            //Debug stuff.
            if ((XEL.GUI.Debug.Draw.RePaint) && Painting.PaintedThisFrame)
                Xel.Graphics.DrawSprite(Xel.Graphics.BlankPixel, (Rectangle)DisplayRectangle, XEL.GUI.Debug.Draw.RePaintColor.ToXNA());

            Xel.Graphics.SpriteBatch.End();
            if (clipRect.HasValue)
            {
                Xel.Graphics.Device.RasterizerState = r;
            }
        }

        /// <summary>
        /// When this control's overflow fails the OrEquals(Visible) test, every child gets this
        /// control's ClipRectangle, which already includes the clipping ancestors above it.
        /// Otherwise the children are drawn with no scissor rectangle.
        /// </summary>
        public virtual void DrawChildren()
        {
            if (Children.Count > 0)
            {
                bool useClipRect = !RenderStyle.Overflow.OrEquals(OverflowMode.Visible);
                ScalarRectangle clipRect;
                if (useClipRect)
                {
                    clipRect = ClipRectangle;
                    for (var i = 0; i < Children.Count; i++)
                        Children[i].Draw(clipRect);
                }
                else
                {
                    for (var i = 0; i < Children.Count; i++)
                        Children[i].Draw(null);
                }
            }
        }

        /// <summary>
        /// Recomputes when there is no cascade yet, when the own style reports changes, or when
        /// reattachment is pending.
        /// </summary>
        public void UpdateCascadedStyle()
        {
            if (_cascadedStyle == null || Style.Changed || NeedAttachment)
            {
                ComputeCascadedStyle();
            }
        }

        /// <summary>
        /// Recomputes when there is no render style yet or the cascade reports changes. Reading
        /// CascadedStyle here first runs UpdateCascadedStyle, so a change to the own style reaches
        /// the render style in the same call.
        /// </summary>
        public void UpdateRenderStyle()
        {
            if (_renderStyle == null || CascadedStyle.Changed)
            {
                ComputeRenderStyle();
            }
        }

        /// <summary>
        /// Needs both a changed render style and a pending repaint; a pure move does not raise
        /// NeedsRepaint, so it does not rebuild the layers. It reads _renderStyle directly, so
        /// UpdateRenderStyle must run first, as UpdateStyleStages ensures.
        /// </summary>
        public void UpdatePaintingLayers()
        {
            if (_renderStyle.Changed && NeedsRepaint == true)
            {
                ComputeLayers();
            }
        }

        /// <summary>
        /// Fast path when no reattachment is pending. It pushes only the own style's changes onto
        /// the existing cascade, clears them so they are not applied twice, and marks the cascade
        /// changed so the render stage rebuilds.
        /// </summary>
        protected void UpdateCascadedStyleFromStyle()
        {
            GUI.Performance.monitors["StyleCopyToCascaded"].Start();
            _style.ApplyChangesTo(_cascadedStyle);
            _style.ClearChanges();
            GUI.Performance.monitors["StyleCopyToCascaded"].Stop();

            _cascadedStyle.Changed = true;
        }

        /// <summary>
        /// Full rebuild. It clears this control's old style attachments, then assembles the system
        /// theme, the global theme and, when a screen is found, the screen theme for this control.
        /// The new cascade is sized from the largest rule count among those and the own style. The
        /// sources are applied in the order system, global, screen, own, so the own style comes
        /// last. GUI.Screen is the fallback when the control is not under a root Screen.
        /// </summary>
        protected void ReAttachCascadedStyle()
        {
            GUI.Performance.monitors["Attachment"].Start();

            //Gathering theming information for cascade map.
            Screen screen = ParentScreen;
            if (screen == null)
            {
                screen = GUI.Screen;
            }

            StyleAttachments.Clear(this);
            int maximumCount = _style.RuleCount;
            Style sysstyle = GUI.SysTheme.AssembleFor(this);
            maximumCount = System.Math.Max(maximumCount, sysstyle.RuleCount);
            Style gstyle = GUI.Theme.AssembleFor(this);
            maximumCount = System.Math.Max(maximumCount, gstyle.RuleCount);
            Style screenstyle = null;
            if (screen != null)
            {
                screenstyle = screen.Theme.AssembleFor(this);
                maximumCount = System.Math.Max(maximumCount, screenstyle.RuleCount);
            }

            _cascadedStyle = new Style(this, maximumCount);
            _cascadedStyle.Type = StyleType.Computed;

            sysstyle.ApplyTo(_cascadedStyle);   //Applying system theme style.
            gstyle.ApplyTo(_cascadedStyle);     //Applying game/global theme style.
            if (screenstyle != null)
                screenstyle.ApplyTo(_cascadedStyle);    //Applying current screen theme.

            _style.ApplyTo(_cascadedStyle);     //Applying control style.
            _style.ClearChanges();
            NeedAttachment = false; //Attachments are done. Clear flag.
            GUI.Performance.monitors["Attachment"].Stop();
        }

        /// <summary>
        /// Sheet-folds all style information and stylesheets that cascade to this control from several sources. This produces the most complex computed style that wont' need updating again unless NeedAttachment flag is set or the control's Style is modified.
        /// </summary>
        /// <returns></returns>
        public virtual Style ComputeCascadedStyle()
        {
            //Previous state invalidated.
            if (NeedAttachment)
                ReAttachCascadedStyle();
            else
                UpdateCascadedStyleFromStyle();
            // NeedAttachment starts true and only ReAttachCascadedStyle clears it, so the first
            // call always takes the full branch and the fast branch always finds a cascade to
            // update.
            return _cascadedStyle;
        }

        /// <summary>
        /// Reduces expressions in style values and prepares the style information needed for render state in the control.
        /// </summary>
        /// <returns></returns>
        public virtual Style ComputeRenderStyle()
        {
            //Copy changes from the cascaded style to the render style.
            GUI.Performance.monitors["CascadedCopyToRenderStyle"].Start();
            // A first build always repaints. Later builds repaint only if some changed cascade key
            // other than x, y or location, compared ignoring case, is listed. Changes ["X",
            // "location"] keep the layers, while ["x", "color"] sets the flag and stops the scan.
            if (_renderStyle == null)
            {
                // The first build forces a repaint.
                NeedsRepaint = true;
            }
            else
            {
                for (var i = 0; i < CascadedStyle.ChangeList.Count; i++)
                    if (!(CascadedStyle.ChangeList[i].Equals("x", System.StringComparison.OrdinalIgnoreCase) ||
                        CascadedStyle.ChangeList[i].Equals("y", System.StringComparison.OrdinalIgnoreCase) ||
                        CascadedStyle.ChangeList[i].Equals("location", System.StringComparison.OrdinalIgnoreCase)))
                    {
                        NeedsRepaint = true;
                        break;
                    }
            }
            // The render style is rebuilt from the whole cascade, so removed rules drop out and
            // relative values are resolved again from their cascaded form. The rectangle comes
            // from the cascade too; Layout then adds the parent offset to it, which keeps the
            // offset from piling up across frames.
            _renderStyle = new Style(CascadedStyle);
            // Marks the new copy changed so UpdatePaintingLayers can act on it, then clears the
            // cascade's changes so UpdateRenderStyle does not rebuild again next frame.
            _renderStyle.Changed = true;
            _cascadedStyle.ClearChanges();
            GUI.Performance.monitors["CascadedCopyToRenderStyle"].Stop();

            // Layout runs on the fresh copy, converting scalars and adding the parent offset once.
            Layout();

            return _renderStyle;
        }

        /// <summary>
        /// Reads RenderStyle, which may rebuild it, and lets it update the painting's layer list.
        /// Clearing the render changes and NeedsRepaint afterwards stops the next
        /// UpdatePaintingLayers from rebuilding again.
        /// </summary>
        public virtual void ComputeLayers()
        {
            GUI.Performance.monitors["ManageLayers"].Start();
            RenderStyle.UpdateRenderLayers(this, Painting.Layers);
            _renderStyle.ClearChanges();
            NeedsRepaint = false;
            GUI.Performance.monitors["ManageLayers"].Stop();
        }

        /// <summary>
        /// Runs all three stages unconditionally and in order, then marks every descendant's own
        /// style changed so each recomputes its cascade on its next update.
        /// </summary>
        public virtual void ApplyAllChanges()
        {
            ComputeCascadedStyle();
            ComputeRenderStyle();
            ComputeLayers();
            FlagStylesOnAllBelow();
        }

        /// <summary>
        /// Order matters: each stage reads the result of the one before, and UpdatePaintingLayers
        /// dereferences the render style directly.
        /// </summary>
        public virtual void UpdateStyleStages()
        {
            UpdateCascadedStyle();
            UpdateRenderStyle();
            UpdatePaintingLayers();
        }

        /// <summary>
        /// Flags "text-value" as changed on each descendant's own style, depth first.
        /// </summary>
        protected void FlagTextRecomputeOnAllBelow()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].Style.FlagChange("text-value");
                Children[i].FlagTextRecomputeOnAllBelow();
            }
        }

        /// <summary>
        /// Marks every descendant's own style changed and copies change keys down one level at a
        /// time. Each child receives its parent's ChangeList, then passes its own list on to its
        /// children.
        /// </summary>
        public void FlagChangesOnAllBelow()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].Style.Changed = true;
                for (var ic = 0; ic < Style.ChangeList.Count; ic++)
                    Children[i].Style.FlagChange(Style.ChangeList[ic]);
                Children[i].FlagChangesOnAllBelow();
            }
        }

        /// <summary>
        /// Like FlagChangesOnAllBelow, but without copying keys.
        /// </summary>
        public void FlagStylesOnAllBelow()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].Style.Changed = true;
                Children[i].FlagStylesOnAllBelow();
            }
        }

        /// <summary>
        /// Reads each child's CascadedStyle through the getter, which may recompute it, then marks
        /// it changed so the child's render style rebuilds and lays out again. ScrollX and ScrollY
        /// use this to reposition descendants after the scroll offset moves.
        /// </summary>
        public void FlagCascadedOnAllBelow()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].CascadedStyle.Changed = true;
                Children[i].FlagCascadedOnAllBelow();
            }
        }

        /// <summary>
        /// A changed render style matters only to the layer stage, and layers rebuild only where
        /// NeedsRepaint is also set.
        /// </summary>
        public void FlagRenderOnAllBelow()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].RenderStyle.Changed = true;
                Children[i].FlagRenderOnAllBelow();
            }
        }

        /// <summary>
        /// Reaches every descendant, not just direct children.
        /// </summary>
        public void FlagNeedsAttachmentOnAllBelow()
        {
            for (var i = 0; i < Children.Count; i++)
            {
                Children[i].NeedAttachment = true;
                Children[i].FlagNeedsAttachmentOnAllBelow();
            }
        }

        /// <summary>
        /// Absolute controls keep the location copied from the cascade. Default converts the render
        /// style's scalars against a container size: the parent's border box for a frame child, its
        /// padding box otherwise, or the screen size for a root. Any non-absolute control with a
        /// parent then has the parent offset added to its own location.
        /// </summary>
        public virtual void Layout()
        {
            if (LayoutMode != LayoutMode.Absolute)
            {
                GUI.Performance.monitors["Layout"].Start();
                switch (LayoutMode)
                {
                    case LayoutMode.Default:
                        GUI.Performance.monitors["Scalars"].Start();
                        Scalar2 containerSize;
                        if (Parent != null)
                        {
                            if (_renderStyle.IsFrameChild)
                                containerSize = Parent.RenderStyle.BorderBox.Size;
                            else
                                containerSize = Parent.RenderStyle.PaddingBox.Size;
                        }
                        else
                            containerSize = GUIManager.ScreenSize;
                        _renderStyle.ConvertScalars(containerSize);
                        GUI.Performance.monitors["Scalars"].Stop();
                        break;
                }
                //Note all else will be null during the control's constructor.
                GUI.Performance.monitors["Positioning"].Start();
                // For example, take a parent at (100, 50) with 2-pixel left and top borders,
                // 5-pixel left and top padding and scroll (0, 10). A normal child at (10, 20)
                // moves to (117, 67), a frame child to (112, 72), and a ParentDirect child to
                // (110, 70).
                if (Parent != null)
                {
                    Scalar2 newLoc = Scalar2.Zero;
                    newLoc = Parent.RenderStyle.Location;
                    // ParentDirect adds only the parent location, skipping border, padding and
                    // scroll. It also skips scalar conversion, because the switch has no case for
                    // it.
                    if (LayoutMode != LayoutMode.ParentDirect)
                    {
                        newLoc.X += Parent.RenderStyle.BorderLeft.Width.ToFloat();
                        newLoc.Y += Parent.RenderStyle.BorderTop.Width.ToFloat();

                        if (!_renderStyle.IsFrameChild)
                        {
                            newLoc.X += Parent.RenderStyle.PaddingLeft.ToFloat();
                            newLoc.Y += Parent.RenderStyle.PaddingTop.ToFloat();
                            newLoc -= Parent.RenderStyle.Scroll;
                        }
                    }
                    _renderStyle.Location += newLoc;
                }
                GUI.Performance.monitors["Positioning"].Stop();
                GUI.Performance.monitors["Layout"].Stop();
            }
        }

        /// <summary>
        /// Same container choice as Layout, but it reads the RenderStyle property, which may
        /// trigger a render-style rebuild.
        /// </summary>
        private Scalar2 GetContainerSize()
        {
            Scalar2 containerSize;
            if (Parent != null)
            {
                if (RenderStyle.IsFrameChild)
                    containerSize = Parent.RenderStyle.BorderBox.Size;
                else
                    containerSize = Parent.RenderStyle.PaddingBox.Size;
            }
            else
                containerSize = GUIManager.ScreenSize;

            return containerSize;
        }

        /// <summary>
        /// The value is a fraction of the scrollable range. With ContentWidth 500 and render width
        /// 200, ScrollX(0.5) stores 150 in the own style. Descendants are then flagged so they lay
        /// out again against the new offset.
        /// </summary>
        public void ScrollX(float value)
        {
            Style.ScrollX = (float)(value * (ContentWidth - RenderStyle.Width));

            FlagCascadedOnAllBelow();
        }

        /// <summary>
        /// Vertical counterpart, using ContentHeight and the render height.
        /// </summary>
        public void ScrollY(float value)
        {
            Style.ScrollY = (float)(value * (ContentHeight - RenderStyle.Height));

            FlagCascadedOnAllBelow();
        }

        /// <summary>
        /// True only when the control lies wholly left or right of the parent's display rectangle.
        /// Edges are truncated to int and touching counts as inside, so a child whose left edge is
        /// 100 against a parent right edge of 100 is not outside. Roots are never outside.
        /// </summary>
        public bool IsOutsideParentX
        {
            get
            {
                if (Parent != null)
                {
                    var parentRect = Parent.DisplayRectangle;
                    var rect = DisplayRectangle;
                    return ((int)rect.Left > (int)parentRect.Right || (int)rect.Right < (int)parentRect.Left);
                }
                else
                    return false;
            }
        }

        public bool IsOutsideParentY
        {
            get
            {
                if (Parent != null)
                {
                    var parentRect = Parent.DisplayRectangle;
                    var rect = DisplayRectangle;
                    return ((int)rect.Top > (int)parentRect.Bottom || (int)rect.Bottom < (int)parentRect.Top);
                }
                else
                    return false;
            }
        }

        /// <summary>
        /// Measures horizontal extent in this control's own coordinates. It starts at the left
        /// border plus padding and takes the furthest right edge of any non-frame child's margin
        /// box. Measured text width wins if larger. It then adds the right border and padding and
        /// clamps at zero. For example, a child ending at local 220 with 1-pixel borders and
        /// 4-pixel padding yields 225.
        /// </summary>
        public float ContentWidth
        {
            get
            {
                Style renderStyle = RenderStyle;
                float scrollX = renderStyle.ScrollX;
                float maxRight = (float)(renderStyle.BorderLeft.Width + renderStyle.PaddingLeft);
                if (Children != null && Children.Count > 0)
                {
                    var children = Children;
                    for (int i = 0; i < children.Count; i++)
                    {
                        if (!children[i].RenderStyle.IsFrameChild)
                        {
                            // Subtracting this control's left edge and adding back the scroll
                            // undoes the scroll offset Layout applied to children, so scrolling
                            // does not change the measured width.
                            Rectangle r = children[i].RenderStyle.MarginBox - renderStyle.Rectangle.Left + scrollX;
                            float right = r.Right;
                            if (maxRight < right)
                                maxRight = right;
                        }
                    }
                }

                var text = renderStyle.Text;
                if (text != null && !string.IsNullOrEmpty(text.Value))
                {
                    // Text is measured against the render width and compared with the running
                    // maximum, which already includes the left inset.
                    float textsize = TextLayer.Measure(text.SFont, text.Value, text.WordWrap, (float)RenderStyle.Width).X;
                    if (textsize > maxRight)
                        maxRight = textsize;
                }

                maxRight += (float)(renderStyle.BorderRight.Width + renderStyle.PaddingRight);

                if (maxRight < 0)
                    maxRight = 0;

                return maxRight;
            }
        }

        /// <summary>
        /// Vertical counterpart, using top and bottom border and padding, children's bottom edges
        /// and the measured text height.
        /// </summary>
        public float ContentHeight
        {
            get
            {
                Style renderStyle = RenderStyle;
                float scrollY = renderStyle.ScrollY;
                float maxBottom = (float)(renderStyle.BorderTop.Width + renderStyle.PaddingTop);
                if (Children != null && Children.Count > 0)
                {
                    var children = Children;
                    for (int i = 0; i < children.Count; i++)
                    {
                        if (!children[i].RenderStyle.IsFrameChild)
                        {
                            Rectangle r = children[i].RenderStyle.MarginBox - renderStyle.Rectangle.Top + scrollY;
                            float bottom = r.Bottom;
                            if (maxBottom < bottom)
                                maxBottom = bottom;
                        }
                    }
                }

                var text = renderStyle.Text;
                if (text != null && !string.IsNullOrEmpty(text.Value))
                {
                    float textsize = TextLayer.Measure(text.SFont, text.Value, text.WordWrap, (float)RenderStyle.Width).Y;
                    if (textsize > maxBottom)
                        maxBottom = textsize;
                }

                maxBottom += (float)(renderStyle.BorderBottom.Width + renderStyle.PaddingBottom);

                if (maxBottom < 0)
                    maxBottom = 0;

                return maxBottom;
            }
        }
        /// <summary>
        /// Walks up the parents and stops only at a parentless node that is a Screen. A Screen
        /// nested under another control is passed by, and a tree whose root is not a Screen yields
        /// null.
        /// </summary>
        public Screen ParentScreen
        {
            get
            {
                Control c = this;
                while (c != null && (c.Parent != null || !(c is Screen)))
                    c = c.Parent;
                return (Screen)c;
            }
        }

        /// <summary>
        /// Null for a root or a first child. When this control is not in the parent's list, IndexOf
        /// gives -1 and the result is also null.
        /// </summary>
        public Control PreviousSibling
        {
            get
            {
                Control c = null;
                if (Parent != null && Parent.Children != null)
                {
                    int index = Parent.Children.IndexOf(this);
                    if (Parent.Children.Count > index - 1 && index - 1 >= 0)
                        c = Parent.Children[index - 1];
                }
                return c;
            }
        }

        /// <summary>
        /// Null for a root or a last child.
        /// </summary>
        public Control NextSibling
        {
            get
            {
                Control c = null;
                if (Parent != null && Parent.Children != null)
                {
                    int index = Parent.Children.IndexOf(this);
                    if (Parent.Children.Count > index + 1)
                        c = Parent.Children[index + 1];
                }
                return c;
            }
        }

        /// <summary>
        /// Preorder list: this control first, then each child followed by its own descendants.
        /// </summary>
        public List<Control> ToList()
        {
            List<Control> list = new List<Control>();
            list.Add(this);
            getAllControlsRecurse(list);
            return list;
        }

        /// <summary>
        /// Empty when this control does not accept input. A child that does not accept input is
        /// left out with its whole subtree, even if its descendants accept input.
        /// </summary>
        public List<Control> ToInputList()
        {
            List<Control> list = new List<Control>();
            if (AcceptsInput)
            {
                list.Add(this);
                getAllInputControlsRecurse(list);
            }
            return list;
        }

        /// <summary>
        /// Same preorder walk as ToList, without this control.
        /// </summary>
        public List<Control> GetAllControls()
        {
            List<Control> list = new List<Control>();
            getAllControlsRecurse(list);
            return list;
        }

        void getAllControlsRecurse(List<Control> list)
        {
            for (int i = 0; i < Children.Count; i++)
            {
                list.Add(Children[i]);
                Children[i].getAllControlsRecurse(list);
            }
        }

        void getAllInputControlsRecurse(List<Control> list)
        {
            for (int i = 0; i < Children.Count; i++)
            {
                if (Children[i].AcceptsInput)
                {
                    list.Add(Children[i]);
                    Children[i].getAllInputControlsRecurse(list);
                }
            }
        }

        /// <summary>
        /// Does nothing when the control is not focusable. The previous holder's UnFocus runs with
        /// this control as successor before the holder changes. Focusing the current holder again
        /// skips UnFocus but still fires Focus.
        /// </summary>
        public void Focus()
        {
            if (Focusable)
            {
                //Must call Unfocus event of previously focused control before setting it to null.
                if (GUI.FocusHolder != null && GUI.FocusHolder != this)
                    GUI.FocusHolder.UnFocus(this);
                GUI.FocusHolder = this;
                Events.Invoke("Focus", this);
            }
        }

        /// <summary>
        /// Acts only on the current holder. The holder is cleared only when focusable, yet Unfocus
        /// fires either way, with the successor or null as its argument rather than this control.
        /// </summary>
        public void UnFocus(Control newFocus)
        {
            if (IsFocused)
            {
                if (Focusable)
                    GUI.FocusHolder = null;
                Events.Invoke("Unfocus", newFocus); //Still invoke unfocus event.
            }
        }

        /// <summary>
        /// When not yet dragging, it tries to start a drag. While this control is the drag target
        /// and draggable on some axis, it moves it when DragMove is set and fires WhileDrag.
        /// </summary>
        public void Drag()
        {
            if (!IsDragging)
            {
                TryStartDragging();
            }
            else
            {
                if (Draggable.Or)
                {
                    if (CascadedStyle.DragMove)
                    {
                        MoveXOnDrag(this);
                        MoveYOnDrag(this);
                    }
                    Events.Invoke("WhileDrag", this);
                }
            }
        }

        /// <summary>
        /// Moves the own style's X by the mouse's horizontal change since the previous frame;
        /// writing to Style lets the change flow through the cascade. With DragRelative,
        /// RenderStyle.X minus dragRelStart.X is the mouse X matching the grab point, and a move is
        /// skipped until the mouse passes that point in its direction of travel. For example, grab
        /// at control X 100 with the mouse at 130. If a drag box holds the control at 100 while the
        /// mouse goes to 160, moving left to 150 does nothing until the mouse is left of 130.
        /// </summary>
        protected static void MoveXOnDrag(Control dragger)
        {
            if (dragger.DraggableX == true)
            {
                int mx = Xel.Input.Mouse.Current.X - Xel.Input.Mouse.Previous.X;
                if (dragger.CascadedStyle.DragRelative)
                {
                    if ((mx < 0 && Xel.Input.Mouse.Current.X >= dragger.RenderStyle.X - dragger.dragRelStart.X) || (mx > 0 && Xel.Input.Mouse.Current.X <= dragger.RenderStyle.X - dragger.dragRelStart.X))
                        return;
                }
                if (mx != 0)
                {
                    var sr = dragger.CascadedStyle.Rectangle;
                    // The drag box is shifted by the parent's render X to match the
                    // parent-relative style X, and the new X is clamped between its left and right
                    // edges.
                    if (dragger.RenderStyle.HasRule("drag-box"))
                    {
                        var dragRect = dragger.RenderStyle.DragBox;
                        if (dragger.Parent != null)
                            dragRect.X -= dragger.Parent.RenderStyle.X;
                        dragger.Style.X = (Scalar)MathHelper.Clamp(dragger.CascadedStyle.X + mx, dragRect.Left, dragRect.Right);
                    }
                    else
                        dragger.Style.X = dragger.CascadedStyle.X + mx;
                }
            }
        }

        /// <summary>
        /// Vertical counterpart, clamped between the drag box's top and bottom edges.
        /// </summary>
        protected static void MoveYOnDrag(Control dragger)
        {
            if (dragger.DraggableY == true)
            {
                int my = Xel.Input.Mouse.Current.Y - Xel.Input.Mouse.Previous.Y;
                if (dragger.CascadedStyle.DragRelative)
                {
                    if ((my < 0 && Xel.Input.Mouse.Current.Y >= dragger.RenderStyle.Y - dragger.dragRelStart.Y) || (my > 0 && Xel.Input.Mouse.Current.Y <= dragger.RenderStyle.Y - dragger.dragRelStart.Y))
                        return;
                }
                if (my != 0)
                {
                    var sr = dragger.CascadedStyle.Rectangle;
                    if (dragger.RenderStyle.HasRule("drag-box"))
                    {
                        var dragRect = dragger.RenderStyle.DragBox;
                        if (dragger.Parent != null)
                            dragRect.Y -= dragger.Parent.RenderStyle.Y;
                        dragger.Style.Y = (Scalar)MathHelper.Clamp(dragger.CascadedStyle.Y + my, dragRect.Top, dragRect.Bottom);
                    }
                    else
                        dragger.Style.Y = dragger.CascadedStyle.Y + my;
                }
            }
        }

        /// <summary>
        /// Records location minus mouse position so the relative checks can recover the grab point,
        /// claims the shared drag target, then fires StartDrag.
        /// </summary>
        protected void StartDragging()
        {
            dragRelStart = RenderStyle.Location.ToVector2() - Xel.Input.Mouse.Current.Vector2;
            GUI.DragTarget = this;
            Events.Invoke("StartDrag", this);
        }

        /// <summary>
        /// Requires at least one draggable axis and an empty drag target, so no control can take
        /// over a drag in progress.
        /// </summary>
        protected void TryStartDragging()
        {
            if (Draggable.Or)
            {
                if (GUI.DragTarget == null)
                    StartDragging();
            }
        }

        /// <summary>
        /// Offers the drop, in the list's order, to each other control whose clip rectangle holds
        /// the mouse and that is enabled and visible; each fires CatchDrop. The walk stops at the
        /// first receiver whose cascaded and own styles both lack MouseThrough. Drop then fires on
        /// this control and the drag target is released, whether or not anyone caught it.
        /// </summary>
        public void DragDrop(List<Control> mouseList)
        {
            if (IsDragging && GUI.DragTarget == this)
            {
                for (var i = 0; i < mouseList.Count; i++)
                {
                    var c = mouseList[i];
                    if (c != this)
                    {
                        if (c.ClipRectangle.Contains(Xel.Input.Mouse.Current.Point) && c.Enabled && c.Visible)
                        {
                            c.Events.Invoke("CatchDrop", this);
                            if (!c.CascadedStyleClean.MouseThrough && !c.Style.MouseThrough)
                            {
                                break;
                            }
                        }
                    }
                }
                Events.Invoke("Drop", this);
                GUI.DragTarget = null;
            }
        }

        /// <summary>
        /// Releases the drag with CancelDrag instead of Drop, offering nothing to other controls.
        /// </summary>
        protected void CancelDragging()
        {
            if (IsDragging)
            {
                Events.Invoke("CancelDrag", this);
                GUI.DragTarget = null;
            }
        }

        /// <summary>
        /// Snapshots the selected children before deselecting, so each fires its events once.
        /// </summary>
        public void DeselectAll()
        {
            List<Control> list = SelectedChildren;
            for (int i = 0; i < list.Count; i++)
                list[i].Deselect();
        }

        /// <summary>
        /// Clears the flag first, so handlers see the control already deselected. It then fires
        /// Deselect on itself and DeselectItem on its parent.
        /// </summary>
        public void Deselect()
        {
            IsSelected = false;
            Events.Invoke("Deselect", this);
            if (Parent != null)
                Parent.Events.Invoke("DeselectItem", this);
        }

        /// <summary>
        /// Sets the flag before firing Select on itself and SelectItem on its parent.
        /// </summary>
        public void Select()
        {
            IsSelected = true;
            Events.Invoke("Select", this);
            if (Parent != null)
                Parent.Events.Invoke("SelectItem", this);
        }

        public void SelectChild(Control c)
        {
            c.Select();
        }

        /// <summary>
        /// Does nothing for a root or a non-selectable control. Under the parent's Single mode,
        /// every selected sibling, this one included, is deselected before this control is
        /// selected, so clicking an already selected item fires Deselect then Select and keeps it
        /// selected. Under Multiple the selection flips; any other mode changes nothing.
        /// </summary>
        public void ToggleSelect()
        {
            if (Parent == null)
                return;

            if (Selectable)
            {
                SelectionMode m = Parent.CascadedStyle.SelectionMode;
                switch (m)
                {
                    case SelectionMode.Single:
                        Parent.DeselectAll();
                        Select();
                        break;
                    case SelectionMode.Multiple:
                        if (IsSelected)
                            Deselect();
                        else
                            Select();
                        break;
                }
            }
        }

        /// <summary>
        /// Determines if input point is close enough to the control to receive input.
        /// </summary>
        /// <param name="p"></param>
        /// <returns></returns>
        protected virtual bool IsMouseInside(Point p)
        {
            // Uses the clip rectangle, so a part hidden by a clipping ancestor receives no mouse
            // input.
            return ClipRectangle.Contains(p);
        }

        /// <summary>
        /// Whether the mouse was inside on the previous processed frame; it drives enter, exit and
        /// move detection.
        /// </summary>
        bool insideLast;
        /// <summary>
        /// keepGoing is shared by reference across the controls the caller walks. A control under
        /// the mouse sets it to its cascaded MouseThrough, so one without MouseThrough stops later
        /// controls from reacting. Disabled or hidden controls change nothing, not even their hover
        /// state. A control reached with keepGoing false drops to Normal and forgets insideLast, so
        /// it gets a fresh MouseEnter when the mouse is next handed to it.
        /// </summary>
        public virtual void WatchMouseInput(ref bool keepGoing)
        {
            if (Enabled && Visible)
            {
                if (keepGoing)
                {
                    MouseManager mouse = Xel.Input.Mouse;
                    bool inside = IsMouseInside(mouse.Current.Point);

                    //MouseEnter
                    if (inside == true && insideLast == false)
                    {
                        State = ClickState.Hover;
                        Events.Invoke("MouseEnter", this);
                    }

                    //WhileMouseOver
                    if (inside == true)
                    {
                        Events.Invoke("WhileMouseOver", this);
                        //Allows lower level controls to catch events if one above has mousethrough enabled.
                        keepGoing = CascadedStyle.MouseThrough;
                    }

                    //MouseMove
                    if (inside == true || insideLast == true)
                    {
                        // Also fires on the frame the mouse leaves, since insideLast still holds
                        // then.
                        if (mouse.Delta.X != 0 || mouse.Delta.Y != 0)
                            Events.Invoke("MouseMove", this);
                    }

                    //MouseExit
                    if (inside == false && insideLast == true)
                    {
                        State = ClickState.Normal;
                        Events.Invoke("MouseExit", this);
                    }

                    // Button events fire only while the mouse is inside, so a release outside
                    // fires no click or up event here. Each release fires either the double or the
                    // single click, never both, then the up event. A double click also needs the
                    // previous click point inside this control.
                    if (inside == true)
                    {
                        //Mouse right down.
                        if (mouse.WasPressed(MouseButtons.Right))
                        {
                            Events.Invoke("MouseRightDown", this);
                        }

                        //While right down.
                        if (mouse.Current.Right == true)
                        {
                            Events.Invoke("WhileMouseRightDown", this);
                        }
                        //Mouse right up.
                        else if (mouse.WasReleased(MouseButtons.Right))
                        {
                            //Double click
                            if (AcceptsDoubleClick && mouse.DoubleClicked(MouseButtons.Right) && IsMouseInside(mouse.lastRightClick.Point))
                                Events.Invoke("DoubleRightClick", this);
                            else
                                Events.Invoke("MouseRightClick", this);

                            Events.Invoke("MouseRightUp", this);
                        }

                        //Mouse middle down.
                        if (mouse.WasPressed(MouseButtons.Middle))
                        {
                            Events.Invoke("MouseMiddleDown", this);
                        }

                        //While middle down.
                        if (mouse.Current.Middle == true)
                        {
                            Events.Invoke("WhileMouseMiddleDown", this);
                        }
                        //Mouse middle up.
                        else if (mouse.WasReleased(MouseButtons.Middle))
                        {
                            //Double click
                            if (AcceptsDoubleClick && mouse.DoubleClicked(MouseButtons.Middle) && IsMouseInside(mouse.lastMiddleClick.Point))
                                Events.Invoke("DoubleMiddleClick", this);
                            else
                                Events.Invoke("MouseMiddleClick", this);

                            Events.Invoke("MouseMiddleUp", this);
                        }

                        //Mouse left down.
                        if (mouse.WasPressed(MouseButtons.Left))
                        {
                            // On a left press the control becomes Active and tries to take focus.
                            // If it cannot, the current holder is unfocused with this control as
                            // successor, so clicking a non-focusable control still removes focus
                            // elsewhere.
                            State = ClickState.Active;
                            Events.Invoke("MouseLeftDown", this);
                            Focus();
                            if (!Focusable && GUI.FocusHolder != null)
                                GUI.FocusHolder.UnFocus(this);
                        }

                        //Applicable to mouse down events.
                        if (mouse.WasHeld(MouseButtons.Left) && mouse.HasMoved)
                            TryStartDragging();

                        //While left down.
                        if (mouse.Current.Left == true)
                        {
                            Events.Invoke("WhileMouseLeftDown", this);
                        }
                        //Mouse left up.
                        else if (mouse.WasReleased(MouseButtons.Left))
                        {
                            // Selection toggles before the click events, so click handlers already
                            // see the new selection.
                            State = inside ? ClickState.Hover : ClickState.Normal;
                            ToggleSelect();
                            //Double click
                            if (AcceptsDoubleClick && mouse.DoubleClicked(MouseButtons.Left) && IsMouseInside(mouse.lastLeftClick.Point))
                                Events.Invoke("DoubleLeftClick", this);
                            else
                                Events.Invoke("MouseLeftClick", this);

                            Events.Invoke("MouseLeftUp", this);
                        }
                    }
                    // Stored only on frames processed with keepGoing true.
                    insideLast = inside;
                }
                else
                {
                    State = ClickState.Normal;
                    insideLast = false;
                }
            }
        }

        /// <summary>
        /// Outputs a ControlSelector that specifically selects THIS control.
        /// </summary>
        /// <returns></returns>
        public ControlSelector GetIndividualSelector()
        {
            // Built from the runtime type name, the current Flags and, when non-empty, the name
            // and group. Because Flags carry hover, active, selection, focus and disabled bits,
            // the selector changes with interaction state.
            var selector = new ControlSelector();
            selector.TypeName = GetType().Name;
            selector.Flags = Flags;
            if (!string.IsNullOrEmpty(Name)) selector.Name = Name;
            if (!string.IsNullOrEmpty(Group)) selector.Group = Group;
            return selector;
        }

        /// <summary>
        /// Chains one selector per ancestor up to the root.
        /// </summary>
        public ControlSelector GetFullSelector()
        {
            ControlSelector sel = GetIndividualSelector();
            if (Parent != null)
                sel.Parent = Parent.GetFullSelector();
            return sel;
        }

        public override string ToString()
        {
            // Shows only this control's own selector, without its ancestors.
            return GetIndividualSelector().ToString();
        }
    }
}
