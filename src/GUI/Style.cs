using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using XEL.Graphics;
using XEL.GUI.Layers;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI
{
    // A string is a better multi-constant key than an enum for various reasons (reflection).
    // A string also makes it simpler for a user to define and apply new styles.
    // Strings are not the most efficient, though; especially when the number of
    // styles is so large and the string name lengths are not limited.
    public class Style
    {
        // ########## Core Rule Names ##########
        ///--------------------------
        public const string FRAME_CHILD = "frame-child"; // Bool
        public const string ENABLED = "enabled"; // Bool
        public const string VISIBLE = "visible"; // Bool
        public const string OVERFLOW = "overflow"; // Pair<OverflowMode>
        public const string OVERFLOW_X = "overflow-x"; // OverflowMode
        public const string OVERFLOW_Y = "overflow-y"; // OverflowMode

        public const string NUMBER_VALUE = "num-value";// float
        public const string NUMBER_MIN = "num-min";// float
        public const string NUMBER_MAX = "num-max";// float

        public const string SCROLL = "scroll";// Vector2
        public const string SCROLL_X = "scroll-x";// float
        public const string SCROLL_Y = "scroll-y";// float
        public const string MOUSE_THROUGH = "mouse-through";// boolean
        public const string DROP_THOUGH = "drop_through";// boolean
        ///--------------------------
        public const string DRAG_BOX = "drag-box"; // ScalarRectangle
        public const string DRAGGABLE = "draggable"; // Bool2
        public const string DRAGGABLE_X = "draggable-x"; // bool
        public const string DRAGGABLE_Y = "draggable-y"; // bool
        public const string DRAG_MOVE = "drag-move"; /// Attempt to move this control when dragged.
        public const string DRAG_RELATIVE = "drag-relative";/// Attempt to move this control relative to its current position when dragged.
        ///--------------------------
        public const string SELECTABLE = "selectable"; // bool
        public const string SELECTION_MODE = "selection-mode"; //SelectionMode
        public const string FOCUSABLE = "focusable"; // bool
        ///--------------------------
        public const string VIEWPORT_CAMERA = "view-cam";// bool - Uses the main camera.
        public const string VIEWPORT_WORLD = "view-world";// bool - Uses the world camera.
        ///--------------------------
        public const string RECT = "rectangle"; //ScalarRectangle
        public const string LOCATION = "location"; //Scalar2
        public const string LOC_X = "x"; //Scalar
        public const string LOC_Y = "y"; //Scalar
        public const string SIZE = "size"; //Scalar2
        public const string WIDTH = "width"; //Scalar
        public const string HEIGHT = "height"; //Scalar
        ///--------------------------
        public const string ALIGN = "align"; //Anchor
        public const string ALIGN_X = "align-x"; //float
        public const string ALIGN_Y = "align-y"; //float
        ///--------------------------
        public const string PADDING = "padding"; // Scalar4
        public const string PADDING_TOP = "padding-top"; // Scalar
        public const string PADDING_BOTTOM = "padding-bottom"; // Scalar
        public const string PADDING_LEFT = "padding-left"; // Scalar
        public const string PADDING_RIGHT = "padding-right"; // Scalar
        ///--------------------------
        public const string MARGIN = "margin"; // Scalar4
        public const string MARGIN_TOP = "margin-top"; // Scalar
        public const string MARGIN_BOTTOM = "margin-bottom"; // Scalar
        public const string MARGIN_LEFT = "margin-left"; // Scalar
        public const string MARGIN_RIGHT = "margin-right"; // Scalar
        ///--------------------------
        public const string BORDER = "border"; // Border
        public const string BORDER_TOP = "border-top"; // BorderEdge
        public const string BORDER_BOTTOM = "border-bottom"; // BorderEdge
        public const string BORDER_LEFT = "border-left"; // BorderEdge
        public const string BORDER_RIGHT = "border-right"; // BorderEdge
        public const string OUTLINE = "outline"; // Border
        public const string OUTLINE_TOP = "outline-top"; // BorderEdge
        public const string OUTLINE_BOTTOM = "outline-bottom"; // BorderEdge
        public const string OUTLINE_LEFT = "outline-left"; // BorderEdge
        public const string OUTLINE_RIGHT = "outline-right"; // BorderEdge
        ///--------------------------
        public const string TEXT = "text"; // Text - Text with style formatting applied. (Faster)
        public const string TEXT_VALUE = "text-value"; // String - Text without style formatting. (Slower)
        public const string TEXT_COLOR = "text-color"; // IColor
        public const string TEXT_ALIGN = "text-align"; // HorizontalAlign
        public const string TEXT_ALIGN_VERT = "text-align-vert"; // VerticalAlign
        public const string TEXT_WRAP = "text-wrap"; // boolean
        public const string TEXT_SCALE = "text-scale"; // float
        public const string TEXT_SHADOW = "text-shadow"; // TextShadow
        public const string TEXT_SHADOW_OFFSET = "text-shadow-offset"; // Vector2
        public const string TEXT_SHADOW_X = "text-shadow-x"; // float
        public const string TEXT_SHADOW_Y = "text-shadow-y"; // float
        public const string TEXT_SHADOW_COLOR = "text-shadow-color"; // IColor
        public const string TEXT_SHADOW_SIZE = "text-shadow-size"; // float
        public const string FONT = "font"; // FontDescriptor
        public const string FONT_NAME = "font-name"; // string - The registered name of the font.
        public const string FONT_SIZE = "font-size"; // int
        public const string FONT_STYLE = "font-style"; // FontStyle
        ///--------------------------
        public const string BACKGROUND = "background"; // FillStyle
        // Background Gradient Properties
        public const string BACK_GRAD = "back-grad"; // GradientStyle
        public const string BACK_GRAD_VALUE = "back-grad-value"; // Gradient
        public const string BACK_GRAD_POS = "back-grad-position"; // Scalar2
        public const string BACK_GRAD_SIZE = "back-grad-size"; // Scalar2
        public const string BACK_GRAD_ANGLE = "back-grad-angle"; // float - Rotation of the gradient.
        // Background Color Properties
        public const string BACK_COLOR = "back-color"; // ColorStyle
        public const string BACK_COLOR_VALUE = "back-color-value"; // IColor
        public const string BACK_COLOR_POS = "back-color-position"; // Scalar2
        public const string BACK_COLOR_SIZE = "back-color-size"; // Scalar2
        // Background Image Properties
        public const string BACK_IMAGE = "back-image"; // ImageStyle
        public const string BACK_IMAGE_TEX = "back-image-tex"; // Texture2D - Accepts a texture value.
        public const string BACK_IMAGE_NAME = "back-image-name"; // string - Accepts a registered texture name.
        public const string BACK_IMAGE_COLOR = "back-image-color"; // IColor - Color overlay for the image.
        public const string BACK_IMAGE_POS = "back-image-position"; // Scalar2 - Position to draw the image in the rectangle.
        public const string BACK_IMAGE_SIZE = "back-image-size"; // Scalar2
        public const string BACK_IMAGE_ANGLE = "back-image-angle"; // float - Rotation of the image.
        ///--------------------------
        public const string FOREGROUND = "foreground"; // FillStyle
        // Foreground Gradient Properties
        public const string FORE_GRAD = "fore-grad"; // GradientStyle
        public const string FORE_GRAD_VALUE = "fore-grad-value"; // Gradient
        public const string FORE_GRAD_POS = "fore-grad-position"; // Scalar2
        public const string FORE_GRAD_SIZE = "fore-grad-size"; // Scalar2
        public const string FORE_GRAD_ANGLE = "fore-grad-angle"; // float - Rotation of the gradient.
        // Foreground Color Properties
        public const string FORE_COLOR = "fore-color"; // ColorStyle
        public const string FORE_COLOR_VALUE = "fore-color-value"; // IColor
        public const string FORE_COLOR_POS = "fore-color-position"; // Scalar2
        public const string FORE_COLOR_SIZE = "fore-color-size"; // Scalar2
        // Foreground Image Properties
        public const string FORE_IMAGE = "fore-image"; // ImageStyle
        public const string FORE_IMAGE_TEX = "fore-image-tex"; // Texture2D - Accepts a texture value.
        public const string FORE_IMAGE_NAME = "fore-image-name"; // string - Accepts a registered texture name.
        public const string FORE_IMAGE_COLOR = "fore-image-color"; // IColor - Color overlay for the image.
        public const string FORE_IMAGE_POS = "fore-image-position"; // Scalar2 - Position to draw the image in the rectangle.
        public const string FORE_IMAGE_SIZE = "fore-image-size"; // Scalar2
        public const string FORE_IMAGE_ANGLE = "fore-image-angle"; // float - Rotation of the image.

        // ########## End Rule Names ##########

        // Per-rule delegates are kept in the event table; this one receives every change.
        private StyleChangedDelegate bz;

        // The rule names in order of insertion.
        // Tracking it like this allows control over style assembly order.
        protected List<string> Props;

        // Tracks only changes made by the host or intermediate styles.
        public List<string> ChangeList;

        /// <summary>
        /// The owner is used for the thread check and for the clean cascaded style in
        /// PostSetToCascaded.
        /// </summary>
        public Control Owner { get; set; }
        public StyleType Type { get; set; }

        // This pertains to ChangeList.
        public bool Changed { get; set; }
        public void ClearChanges()
        {
            ChangeList.Clear();
            Changed = false;
        }

        public event StyleChangedDelegate OnChanged
        {
            add
            {
                // Lock-free subscription: retry until no other thread has replaced the delegate
                // between the read and the swap. Delegates are immutable, so Combine builds a new
                // one each time.
                StyleChangedDelegate original;
                do
                {
                    original = this.bz;
                }
                while (System.Threading.Interlocked.CompareExchange(ref this.bz, System.Delegate.Combine(original, value) as StyleChangedDelegate, original) != original);
            }
            remove
            {
                // Same retry loop as add. Removing a handler that was never added leaves the
                // delegate as it is.
                StyleChangedDelegate original;
                do
                {
                    original = this.bz;
                }
                while (System.Threading.Interlocked.CompareExchange(ref this.bz, System.Delegate.Remove(original, value) as StyleChangedDelegate, original) != original);
            }
        }

        protected Dictionary<string, object> Rules { get; set; }

        // The total number of rules within this style.
        // Rule values can be set to null, but they will still count.
        public int RuleCount { get { return Rules.Count; } }

        // Returns a copy, so the underlying collection is not modified from outside.
        public Dictionary<string, object> GetRules()
        {
            return new Dictionary<string, object>(this.Rules);
        }

        // Returns a copy, so the underlying collection is not modified from outside.
        public List<string> GetRuleOrder()
        {
            return new List<string>(Props);
        }

        // Returns a copy, so the underlying collection is not modified from outside.
        public List<string> GetChangeList()
        {
            return new List<string>(ChangeList);
        }

        public EventTable Events { get; set; }

        public Style()
        {
            Rules = new Dictionary<string, object>();
            Props = new List<string>();
            ChangeList = new List<string>();

            Events = new EventTable();
        }
        public Style(Control _owner)
            : this()
        {
            Owner = _owner;
        }
        public Style(Control _owner, int initialCapacity)
        {
            Rules = new Dictionary<string, object>(initialCapacity);
            Props = new List<string>(initialCapacity);
            ChangeList = new List<string>(initialCapacity);

            Events = new EventTable();

            Owner = _owner;
        }
        /// <summary>
        /// Copying a null style, or one with no rule order, gives an empty style. The copy gets a
        /// fresh event table and no owner, so handlers are not carried over.
        /// </summary>
        public Style(Style toCopy)
        {
            // Copy all of the declared rules.
            if (toCopy != null && toCopy.Props != null)
            {
                Props = new List<string>(toCopy.Props);
                // Every copied rule counts as changed in the copy, so ApplyChangesTo on it
                // forwards all of them.
                ChangeList = new List<string>(toCopy.Props);
                Rules = new Dictionary<string, object>(((toCopy.Rules == null) ? 0 : toCopy.Rules.Count));

                if (toCopy.Rules != null)
                {
                    // The rule order is copied along with the values. Derived reads on the copy
                    // therefore pick the same parent as on the source.
                    for (int i = 0; i < Props.Count; i++)
                    {
                        string rule = Props[i];
                        // Every name in Props must also be a key in Rules. A mismatch throws here.
                        object value = toCopy.Rules[rule];

                        // We need to clone the value.  The easiest way to do this is to
                        // take the type and run it back into the box.
                        if (value != null)
                            value = ReflectionHelp.Rebox(value.GetType(), value);

                        Rules.Add(rule, value);
                    }
                }
            }
            else
            {
                Props = new List<string>();
                ChangeList = new List<string>();
                Rules = new Dictionary<string, object>();
            }

            Events = new EventTable();
        }

        // ########## Rule Properties ##########
        // ##### Let's Start With... ##### //
        public float NumMin
        {
            get { return GetAs<float>(NUMBER_MIN); }
            set { Set(NUMBER_MIN, value); }
        }

        public float NumMax
        {
            get { return GetAs<float>(NUMBER_MAX); }
            set { Set(NUMBER_MAX, value); }
        }

        public float NumValue
        {
            get { return GetAs<float>(NUMBER_VALUE); }
            set { Set(NUMBER_VALUE, value); }
        }

        /////////////////////////////////
        public ScalarRectangle DragBox
        {
            get { return GetAs<ScalarRectangle>(DRAG_BOX); }
            set { Set(DRAG_BOX, value); }
        }

        public Bool2 Draggable
        {
            get { return GetAs<Bool2>(DRAGGABLE); }
            set { Set(DRAGGABLE, value); }
        }

        public bool DraggableX
        {
            get { return GetAs<bool>(DRAGGABLE_X); }
            set { Set(DRAGGABLE_X, value); }
        }

        public bool DraggableY
        {
            get { return GetAs<bool>(DRAGGABLE_Y); }
            set { Set(DRAGGABLE_Y, value); }
        }

        public bool DragMove
        {
            get { return GetAs<bool>(DRAG_MOVE); }
            set { Set(DRAG_MOVE, value); }
        }

        public bool DragRelative
        {
            get { return GetAs<bool>(DRAG_RELATIVE); }
            set { Set(DRAG_RELATIVE, value); }
        }

        /////////////////////////////////
        public bool IsFrameChild
        {
            get { return GetAs<bool>(FRAME_CHILD); }
            set { Set(FRAME_CHILD, value); }
        }

        public Vector2 Scroll
        {
            get { return GetAs<Vector2>(SCROLL); }
            set { Set(SCROLL, value); }
        }

        public float ScrollX
        {
            get { return GetAs<float>(SCROLL_X); }
            set { Set(SCROLL_X, value); }
        }

        public float ScrollY
        {
            get { return GetAs<float>(SCROLL_Y); }
            set { Set(SCROLL_Y, value); }
        }

        public bool Visible
        {
            get { return GetAs<bool>(VISIBLE); }
            set { Set(VISIBLE, value); }
        }

        public bool Enabled
        {
            get { return GetAs<bool>(ENABLED); }
            set { Set(ENABLED, value); }
        }

        public Pair<OverflowMode> Overflow
        {
            get { return GetAs<Pair<OverflowMode>>(OVERFLOW); }
            set { Set(OVERFLOW, value); }
        }

        public OverflowMode OverflowX
        {
            get { return GetAs<OverflowMode>(OVERFLOW_X); }
            set { Set(OVERFLOW_X, value); }
        }

        public OverflowMode OverflowY
        {
            get { return GetAs<OverflowMode>(OVERFLOW_Y); }
            set { Set(OVERFLOW_Y, value); }
        }

        public bool MouseThrough
        {
            get { return GetAs<bool>(MOUSE_THROUGH); }
            set { Set(MOUSE_THROUGH, value); }
        }

        /////////////////////////////////
        public SelectionMode SelectionMode
        {
            get { return GetAs<SelectionMode>(SELECTION_MODE); }
            set { Set(SELECTION_MODE, value); }
        }

        public bool Selectable
        {
            get { return GetAs<bool>(SELECTABLE); }
            set { Set(SELECTABLE, value); }
        }

        public bool Focusable
        {
            get { return GetAs<bool>(FOCUSABLE); }
            set { Set(FOCUSABLE, value); }
        }
        /////////////////////////////////
        public ScalarRectangle Rectangle
        {
            get { return GetAs<ScalarRectangle>(RECT); }
            set { Set(RECT, value); }
        }

        public Scalar2 Location
        {
            get { return GetAs<Scalar2>(LOCATION); }
            set { Set(LOCATION, value); }
        }

        public Scalar X
        {
            get { return GetAs<Scalar>(LOC_X); }
            set { Set(LOC_X, value); }
        }

        public Scalar Y
        {
            get { return GetAs<Scalar>(LOC_Y); }
            set { Set(LOC_Y, value); }
        }

        public Scalar2 Size
        {
            get { return GetAs<Scalar2>(SIZE); }
            set { Set(SIZE, value); }
        }

        public Scalar Width
        {
            get { return GetAs<Scalar>(WIDTH); }
            set { Set(WIDTH, value); }
        }

        public Scalar Height
        {
            get { return GetAs<Scalar>(HEIGHT); }
            set { Set(HEIGHT, value); }
        }

        // ##### And Finish With... ##### //
        /////////////////////////////////
        // Padding Properties
        public Scalar4 Padding
        {
            get { return GetAs<Scalar4>(PADDING); }
            set { Set(PADDING, value); }
        }

        public Scalar PaddingLeft
        {
            get { return GetAs<Scalar>(PADDING_LEFT); }
            set { Set(PADDING_LEFT, value); }
        }

        public Scalar PaddingRight
        {
            get { return GetAs<Scalar>(PADDING_RIGHT); }
            set { Set(PADDING_RIGHT, value); }
        }

        public Scalar PaddingTop
        {
            get { return GetAs<Scalar>(PADDING_TOP); }
            set { Set(PADDING_TOP, value); }
        }

        public Scalar PaddingBottom
        {
            get { return GetAs<Scalar>(PADDING_BOTTOM); }
            set { Set(PADDING_BOTTOM, value); }
        }
        /////////////////////////////////
        // Margin Properties
        public Scalar4 Margin
        {
            get { return GetAs<Scalar4>(MARGIN); }
            set { Set(MARGIN, value); }
        }

        public Scalar MarginLeft
        {
            get { return GetAs<Scalar>(MARGIN_LEFT); }
            set { Set(MARGIN_LEFT, value); }
        }

        public Scalar MarginRight
        {
            get { return GetAs<Scalar>(MARGIN_RIGHT); }
            set { Set(MARGIN_RIGHT, value); }
        }

        public Scalar MarginTop
        {
            get { return GetAs<Scalar>(MARGIN_TOP); }
            set { Set(MARGIN_TOP, value); }
        }

        public Scalar MarginBottom
        {
            get { return GetAs<Scalar>(MARGIN_BOTTOM); }
            set { Set(MARGIN_BOTTOM, value); }
        }

        /////////////////////////////////
        public Border Border
        {
            get { return GetAs<Border>(BORDER); }
            set { Set(BORDER, value); }
        }

        public BorderEdge BorderTop
        {
            get { return GetAs<BorderEdge>(BORDER_TOP); }
            set { Set(BORDER_TOP, value); }
        }

        public BorderEdge BorderBottom
        {
            get { return GetAs<BorderEdge>(BORDER_BOTTOM); }
            set { Set(BORDER_BOTTOM, value); }
        }

        public BorderEdge BorderLeft
        {
            get { return GetAs<BorderEdge>(BORDER_LEFT); }
            set { Set(BORDER_LEFT, value); }
        }

        public BorderEdge BorderRight
        {
            get { return GetAs<BorderEdge>(BORDER_RIGHT); }
            set { Set(BORDER_RIGHT, value); }
        }

        public Border Outline
        {
            get { return GetAs<Border>(OUTLINE); }
            set { Set(OUTLINE, value); }
        }

        public BorderEdge OutlineTop
        {
            get { return GetAs<BorderEdge>(OUTLINE_TOP); }
            set { Set(OUTLINE_TOP, value); }
        }

        public BorderEdge OutlineBottom
        {
            get { return GetAs<BorderEdge>(OUTLINE_BOTTOM); }
            set { Set(OUTLINE_BOTTOM, value); }
        }

        public BorderEdge OutlineLeft
        {
            get { return GetAs<BorderEdge>(OUTLINE_LEFT); }
            set { Set(OUTLINE_LEFT, value); }
        }

        public BorderEdge OutlineRight
        {
            get { return GetAs<BorderEdge>(OUTLINE_RIGHT); }
            set { Set(OUTLINE_RIGHT, value); }
        }


        /// <summary>
        /// Derived boxes nest outward as padding, border, rectangle, outline, margin. Example: a
        /// 100-wide rectangle with a 2 border and 5 padding leaves a 86-wide padding box.
        /// </summary>
        public ScalarRectangle BorderBox { get { return Rectangle - Border; } }
        public ScalarRectangle OutlineBox { get { return Rectangle + Outline; } }
        public ScalarRectangle PaddingBox { get { return Rectangle - Border - Padding; } }
        /// <summary>
        /// The margin is added around the outline box, not around the rectangle.
        /// </summary>
        public ScalarRectangle MarginBox { get { return OutlineBox + Margin; } }

        /////////////////////////////////
        // Text Properties
        public Text Text
        {
            get { return GetAs<Text>(TEXT); }
            set { Set(TEXT, value); }
        }

        public string TextValue
        {
            get { return GetAs<string>(TEXT_VALUE); }
            set { Set(TEXT_VALUE, value); }
        }

        public IColor TextColor
        {
            get { return GetAs<IColor>(TEXT_COLOR); }
            set { Set(TEXT_COLOR, value); }
        }

        public bool TextWrap
        {
            get { return GetAs<bool>(TEXT_WRAP); }
            set { Set(TEXT_WRAP, value); }
        }

        public HorizontalAlign TextAlign
        {
            get { return GetAs<HorizontalAlign>(TEXT_ALIGN); }
            set { Set(TEXT_ALIGN, value); }
        }

        public VerticalAlign TextAlignVert
        {
            get { return GetAs<VerticalAlign>(TEXT_ALIGN_VERT); }
            set { Set(TEXT_ALIGN_VERT, value); }
        }

        public float TextScale
        {
            get { return GetAs<float>(TEXT_SCALE); }
            set { Set(TEXT_SCALE, value); }
        }

        public TextShadow TextShadow
        {
            get { return GetAs<TextShadow>(TEXT_SHADOW); }
            set { Set(TEXT_SHADOW, value); }
        }

        public Vector2 TextShadowOffset
        {
            get { return GetAs<Vector2>(TEXT_SHADOW_OFFSET); }
            set { Set(TEXT_SHADOW_OFFSET, value); }
        }

        public float TextShadowX
        {
            get { return GetAs<float>(TEXT_SHADOW_X); }
            set { Set(TEXT_SHADOW_X, value); }
        }

        public float TextShadowY
        {
            get { return GetAs<float>(TEXT_SHADOW_Y); }
            set { Set(TEXT_SHADOW_Y, value); }
        }

        public float TextShadowSize
        {
            get { return GetAs<float>(TEXT_SHADOW_SIZE); }
            set { Set(TEXT_SHADOW_SIZE, value); }
        }

        public IColor TextShadowColor
        {
            get { return GetAs<IColor>(TEXT_SHADOW_COLOR); }
            set { Set(TEXT_SHADOW_COLOR, value); }
        }

        public FontDescriptor Font
        {
            get { return GetAs<FontDescriptor>(FONT); }
            set { Set(FONT, value); }
        }

        public string FontName
        {
            get { return GetAs<string>(FONT_NAME); }
            set { Set(FONT_NAME, value); }
        }

        public int FontSize
        {
            get { return GetAs<int>(FONT_SIZE); }
            set { Set(FONT_SIZE, value); }
        }

        public FontStyle FontStyle
        {
            get { return GetAs<FontStyle>(FONT_STYLE); }
            set { Set(FONT_STYLE, value); }
        }

        /////////////////////////////////
        // Background Properties
        public FillStyle Background
        {
            get { return GetAs<FillStyle>(BACKGROUND); }
            set { Set(BACKGROUND, value); }
        }

        public ColorStyle BackColorStyle
        {
            get { return GetAs<ColorStyle>(BACK_COLOR); }
            set { Set(BACK_COLOR, value); }
        }

        public IColor BackColor
        {
            get { return GetAs<IColor>(BACK_COLOR_VALUE); }
            set { Set(BACK_COLOR_VALUE, value); }
        }

        public Scalar2 BackColorPosition
        {
            get { return GetAs<Scalar2>(BACK_COLOR_POS); }
            set { Set(BACK_COLOR_POS, value); }
        }

        public Scalar2 BackColorSize
        {
            get { return GetAs<Scalar2>(BACK_COLOR_SIZE); }
            set { Set(BACK_COLOR_SIZE, value); }
        }

        public Gradient BackGradientValue
        {
            get { return GetAs<Gradient>(BACK_GRAD_VALUE); }
            set { Set(BACK_GRAD_VALUE, value); }
        }

        public GradientStyle BackGradient
        {
            get { return GetAs<GradientStyle>(BACK_GRAD); }
            set { Set(BACK_GRAD, value); }
        }

        public float BackGradientAngle
        {
            get { return GetAs<float>(BACK_GRAD_ANGLE); }
            set { Set(BACK_GRAD_ANGLE, value); }
        }

        public Scalar2 BackGradientPosition
        {
            get { return GetAs<Scalar2>(BACK_GRAD_POS); }
            set { Set(BACK_GRAD_POS, value); }
        }

        public Scalar2 BackGradientSize
        {
            get { return GetAs<Scalar2>(BACK_GRAD_SIZE); }
            set { Set(BACK_GRAD_SIZE, value); }
        }

        public ImageStyle BackImage
        {
            get { return GetAs<ImageStyle>(BACK_IMAGE); }
            set { Set(BACK_IMAGE, value); }
        }

        public Texture2D BackImageTexture
        {
            get { return GetAs<Texture2D>(BACK_IMAGE_TEX); }
            set { Set(BACK_IMAGE_TEX, value); }
        }

        public IColor BackImageColor
        {
            get { return GetAs<IColor>(BACK_IMAGE_COLOR); }
            set { Set(BACK_IMAGE_COLOR, value); }
        }

        public string BackImageName
        {
            get { return GetAs<string>(BACK_IMAGE_NAME); }
            set { Set(BACK_IMAGE_NAME, value); }
        }

        public Scalar2 BackImagePosition
        {
            get { return GetAs<Scalar2>(BACK_IMAGE_POS); }
            set { Set(BACK_IMAGE_POS, value); }
        }

        public Scalar2 BackImageSize
        {
            get { return GetAs<Scalar2>(BACK_IMAGE_SIZE); }
            set { Set(BACK_IMAGE_SIZE, value); }
        }

        public float BackImageAngle
        {
            get { return GetAs<float>(BACK_IMAGE_ANGLE); }
            set { Set(BACK_IMAGE_ANGLE, value); }
        }

        /////////////////////////////////
        // Foreground Properties
        public FillStyle Foreground
        {
            get { return GetAs<FillStyle>(FOREGROUND); }
            set { Set(FOREGROUND, value); }
        }

        public ColorStyle ForeColorStyle
        {
            get { return GetAs<ColorStyle>(FORE_COLOR); }
            set { Set(FORE_COLOR, value); }
        }

        public IColor ForeColor
        {
            get { return GetAs<IColor>(FORE_COLOR_VALUE); }
            set { Set(FORE_COLOR_VALUE, value); }
        }

        public Scalar2 ForeColorPosition
        {
            get { return GetAs<Scalar2>(FORE_COLOR_POS); }
            set { Set(FORE_COLOR_POS, value); }
        }

        public Scalar2 ForeColorSize
        {
            get { return GetAs<Scalar2>(FORE_COLOR_SIZE); }
            set { Set(FORE_COLOR_SIZE, value); }
        }

        public Gradient ForeGradientValue
        {
            get { return GetAs<Gradient>(FORE_GRAD_VALUE); }
            set { Set(FORE_GRAD_VALUE, value); }
        }

        public GradientStyle ForeGradient
        {
            get { return GetAs<GradientStyle>(FORE_GRAD); }
            set { Set(FORE_GRAD, value); }
        }

        public float ForeGradientAngle
        {
            get { return GetAs<float>(FORE_GRAD_ANGLE); }
            set { Set(FORE_GRAD_ANGLE, value); }
        }

        public Scalar2 ForeGradientPosition
        {
            get { return GetAs<Scalar2>(FORE_GRAD_POS); }
            set { Set(FORE_GRAD_POS, value); }
        }

        public Scalar2 ForeGradientSize
        {
            get { return GetAs<Scalar2>(FORE_GRAD_SIZE); }
            set { Set(FORE_GRAD_SIZE, value); }
        }

        public ImageStyle ForeImage
        {
            get { return GetAs<ImageStyle>(FORE_IMAGE); }
            set { Set(FORE_IMAGE, value); }
        }

        public Texture2D ForeImageTexture
        {
            get { return GetAs<Texture2D>(FORE_IMAGE_TEX); }
            set { Set(FORE_IMAGE_TEX, value); }
        }

        public IColor ForeImageColor
        {
            get { return GetAs<IColor>(FORE_IMAGE_COLOR); }
            set { Set(FORE_IMAGE_COLOR, value); }
        }

        public string ForeImageName
        {
            get { return GetAs<string>(FORE_IMAGE_NAME); }
            set { Set(FORE_IMAGE_NAME, value); }
        }

        public Scalar2 ForeImagePosition
        {
            get { return GetAs<Scalar2>(FORE_IMAGE_POS); }
            set { Set(FORE_IMAGE_POS, value); }
        }

        public Scalar2 ForeImageSize
        {
            get { return GetAs<Scalar2>(FORE_IMAGE_SIZE); }
            set { Set(FORE_IMAGE_SIZE, value); }
        }

        public float ForeImageAngle
        {
            get { return GetAs<float>(FORE_IMAGE_ANGLE); }
            set { Set(FORE_IMAGE_ANGLE, value); }
        }


        // ########## End Rule Properties ##########


        /// <summary>
        /// The indexer for a style sheet or style collection to utilize.
        /// </summary>
        /// <param name="name">The name of the property to provide a value for.</param>
        /// <returns>The factored value for the property or null if it can't be derived.</returns>
        public object this[string name]
        {
            get { return this.Get(name); }
            set { this.Set(name, value); }
        }


        /// <summary>
        /// Adds or replaces a rule value, flags the change and moves the rule to the end of the rule order.
        /// The rule name must be a non-empty string, or an exception will result.
        /// </summary>
        /// <param name="ruleName">The style property to set.</param>
        /// <param name="newValue">The new style property value.</param>
        /// <returns>The previous value of the rule, or null if it did not exist.</returns>
        protected object _AddOrUpdate(string ruleName, object newValue)
        {
            //If it's not the GUI thread, and there is a GUI manager active...
            if (XEL.GUI.GUIManager.EnforcedGUIThread != null &&
                System.Threading.Thread.CurrentThread != XEL.GUI.GUIManager.EnforcedGUIThread &&
                this.Owner != null && Xel.GUI != null && Xel.GUI.Screen != null)
            {
                Screen ownerScreen = this.Owner.ParentScreen;
                if (ownerScreen == Xel.GUI.Screen)
                {
                    throw new InvalidOperationException("Changing a XEL style from the wrong thread.");
                }
            }

            testRuleName(ruleName);

            object oldValue;
            if (Rules.TryGetValue(ruleName, out oldValue))
            {
                // This compares references. Boxed value types, such as two equal floats, are
                // distinct objects, so setting the same number again still flags a change. Setting
                // the same reference again does not flag a change, although the rule still moves
                // to the end of the order.
                if (oldValue != newValue)
                {
                    FlagChange(ruleName);
                }

                // Removing and re-appending makes Props record recency. The parent lookup and the
                // child assembly depend on this order.
                int index = Props.IndexOf(ruleName);
                if (index != -1)
                {
                    //We cannot simply manipulate the iterator.
                    //This is a world of pain if utilized in a For Each when we need to expand before a mandated insert.
                    Props.RemoveAt(index);
                }
            }
            else
            {
                FlagChange(ruleName);
            }

            // Store happens after FlagChange. Handlers fired by the change therefore still read
            // the old value through Get.
            Rules[ruleName] = newValue;
            Props.Add(ruleName);

            return oldValue;
        }

        /// <summary>
        /// This method sets the underlying value, and chains according to the unit algebra.
        /// </summary>
        /// <param name="name">The name of the rule.</param>
        /// <param name="value">The value of the rule. It shouldn't be given scalars of an improper unit, or they may overcorrect, but this generic method doesn't yet enforce the criteria specific to every rule.</param>
        protected void _Set(string name, object value)
        {
            // Store happens before chaining, so Chain sees this rule at the end of Props.
            _AddOrUpdate(name, value);
            Chain(name, value);
        }

        /// <summary>
        /// This method retrieves the underlying value, and assembles according to the algebra.
        /// </summary>
        /// <param name="name">The name of the rule.</param>
        /// <returns>The value of the rule, which must be cast according to the type of the rule already defined.</returns>
        protected object _Get(string name)
        {
            // A stored rule wins, even with a null value. A rule made by CreateRule therefore
            // reads as null and is never assembled.
            object existing;
            if (Rules.TryGetValue(name, out existing))
            {
                return existing;
            }
            else
            {
                return Assemble(name);
            }
        }

        /// <summary>
        /// Tests if a valid rule name was supplied.
        /// </summary>
        /// <param name="ruleName">The name of the rule to verify.</param>
        protected void testRuleName(string ruleName)
        {
            // Null and empty names are rejected. The empty-name check also guards ApplyChange,
            // which reads the first character.
            if (string.IsNullOrEmpty(ruleName))
            {
                // Let's fail very early for this.
                throw new ArgumentNullException("ruleName", "The rule name must be a valid string.");
            }
        }

        /// <summary>
        /// Creates a rule with no value if a rule with the given name doesn't exist yet.
        /// </summary>
        /// <param name="name">The name of the rule to create.</param>
        public void CreateRule(string name)
        {
            // CreateRule adds the rule without flagging a change or chaining. Change-driven copies
            // do not see it.
            if (!HasRule(name))
            {
                Rules.Add(name, null);
                Props.Add(name);
            }
        }

        /// <summary>
        /// Tells you whether the underlying container has a rule with the given style name.
        /// </summary>
        /// <param name="name">The style name to test for.</param>
        /// <returns>Whether the underlying container has a rule with the given style name.</returns>
        public bool HasRule(string name)
        {
            return Rules.ContainsKey(name);
        }

        /// <summary>
        /// Tells you whether the underlying style has a value for the rule name.
        /// </summary>
        /// <param name="name">The rule to test for a value.</param>
        /// <returns>Whether the underlying style has a value for the rule name.</returns>
        public bool HasValue(string name)
        {
            // True also for values derived from parents, children or metadata defaults, not only
            // for stored ones.
            return this.Get(name) != null;
        }

        /// <summary>
        /// Returns the rule name at a certain index, or null if it's out of bounds (includes no rules in collection).
        /// </summary>
        /// <param name="i">The index of the rule.</param>
        /// <returns>The rule name if exists, or null otherwise.</returns>
        public String GetName(int i)
        {
            // Negative indexes other than -1 are not filtered here, so List throws for them.
            if (i != -1 && i < Props.Count)
            {
                return Props[i];
            }
            return null;
        }

        public object GetValue(int i)
        {
            // An index past the end gives a null name. Get then passes that null to a dictionary
            // lookup, which throws.
            return Get(GetName(i));
        }

        /// <summary>
        /// Looks up a particular rule name, assembling the value if it isn't defined directly.
        /// </summary>
        /// <param name="name">The rule name to retrieve.</param>
        public object Get(string name)
        {
            return _Get(name);
        }

        // Returns the default value of the type when the rule holds a value of another type.
        public T GetAs<T>(string name)
        {
            // A missing rule, a null value, or a value of another type all give default(T).
            // Example: a stored int under a float rule reads as 0f.
            object v = Get(name);
            // Value types are unboxed here. Changing the result does not change the stored rule
            // until it is set again.
            if (v is T) return (T)v;
            return default(T);
        }

        public void Set(string name, object value)
        {
            _Set(name, value);
        }

        public bool HasChanged(string name)
        {
            if (ChangeList.Contains(name)) return true;
            else return false;
        }

        public void FlagChange(string name)
        {
            // A name appears in ChangeList at most once, at the position of its latest change.
            // ApplyChangesTo therefore replays changes in the order they were last made.
            Changed = true;
            int i = ChangeList.IndexOf(name);
            if (i != -1) ChangeList.RemoveAt(i);
            ChangeList.Add(name);

            // The combined handler receives every change before the handler registered for this
            // rule name.
            if (bz != null) { bz(this, name); }

            InvokeEvent(name);
        }

        public void RemoveRule(string name)
        {
            if (HasRule(name))
            {
                Props.Remove(name);
                Rules.Remove(name);
                // Removals are recorded under the name with a leading "!". A later set of the same
                // rule still leaves the "!" entry in the list.
                FlagChange("!" + name); //This means the rule was removed from the list of rules, but not that the rule was removed from the list of changes.
            }
        }

        public bool HasEvent(string name)
        { return Events.Has(name); }
        public void SetEvent(string name, StyleChangedDelegate onChangedAction)
        { Events[name] = onChangedAction; }
        public void AddEvent(string name, StyleChangedDelegate onChangedAction)
        { Events.Add(name, onChangedAction); }
        public void RemoveEvent(string name, StyleChangedDelegate onChangedAction)
        { Events.Remove(name, onChangedAction); }
        /// <summary>
        /// Only a StyleChangedDelegate entry is invoked. Any other kind of entry in the table is
        /// skipped.
        /// </summary>
        public void InvokeEvent(string name)
        { if (Events.Get(name) is StyleChangedDelegate) { ((StyleChangedDelegate)Events.Get(name)).Invoke(this, name); } }



        /// <summary>
        /// Finds the index of the most recently set rule that is a parent of the given rule.
        /// </summary>
        /// <param name="name">The name of the child rule.</param>
        /// <returns>The index of the parent rule, or -1 if none is set.</returns>
        private int IndexOfParent(string name)
        {
            // Parents are searched newest first, so the most recent compound setting decides the
            // derived value.
            StyleRuleMeta meta = StyleMeta.Get(name);
            int i;
            // The search stops at the first match. Older parents set earlier are ignored.
            for (i = Props.Count - 1; i > -1; i--)
            {
                if (StyleMeta.IsParent(meta, Props[i]))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Returns the position, in parentMeta's own child list, of the target or of the child
        /// whose subtree holds the target. Callers use that position to pick the next level of
        /// descent. It returns -1 when neither is found.
        /// </summary>
        private static int IndexOfChild(StyleRuleMeta parentMeta, string targetName)
        {
            for (int i = 0; i < parentMeta.ChildNames.Length; i++)
            {
                if (parentMeta.ChildNames[i] == targetName ||
                    StyleMeta.IsChild(parentMeta.ChildNames[i], targetName))
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// Reads a descendant's value out of an ancestor's stored value. It recurses up to the
        /// stored ancestor cprop, then reads one field on the way back down per level.
        /// </summary>
        private object assembleParentRecurse(StyleRuleMeta cMeta, string cprop)
        {
            object val;
            if (cMeta.Name == cprop)
                val = Rules[cprop];
            else
            {
                val = assembleParentRecurse(cMeta.Parent, cprop);
                val = ReflectionHelp.GetFieldOrProperty(cMeta.Parent.Type, val, cMeta.ParentPropertyName);
            }

            return val;
        }

        /// <summary>
        /// Writes the stored value of descendant rule cprop into cval, which is a value of cMeta's
        /// type, and returns the updated cval. Levels that do not lead to cprop leave cval as it
        /// was.
        /// </summary>
        private object assembleChildRecurse(StyleRuleMeta cMeta, string cprop, object cval)
        {
            if (cMeta.Name == cprop)
                cval = Rules[cprop];
            else
            {
                int i = IndexOfChild(cMeta, cprop);
                if (i != -1)
                {
                    StyleRuleMeta newMeta = cMeta.Children[i];

                    // Reads the current sub-value so that the deeper write keeps its other fields.
                    // The sub-value is then written back, because a struct sub-value is a copy.
                    object childRefProp = ReflectionHelp.GetFieldOrProperty(cMeta.Type, cval, newMeta.ParentPropertyName);
                    childRefProp = assembleChildRecurse(newMeta, cprop, childRefProp);

                    cval = ReflectionHelp.SetFieldOrProperty(cMeta.Type, cval, newMeta.ParentPropertyName, childRefProp);
                }
            }

            return cval;
        }

        public override string ToString()
        {
            StringBuilder all = new StringBuilder();
            for (int i = 0; i < Props.Count; i++)
            {
                all.AppendFormat("{0}: {1};\n", Props[i], Rules[Props[i]]);
            }
            return all.ToString();
        }

        /// <summary>
        /// This method attempts to assemble the value of a rule from its child rules, assuming the value is not otherwise defined.
        /// </summary>
        /// <param name="name">The rule name whose value is to be assembled.</param>
        /// <returns>The assembled rule, or null if it can't be assembled.</returns>
        private object AssembleFromChildren(string name, StyleRuleMeta meta)
        {
            //Let's create the return.
            object returnValue = ReflectionHelp.GetDefaultOrEmptyConstructor(meta.Type);

            //Failure case:  Like scalar units, we can't work with a value if it doesn't exist and has no default.
            if (returnValue == null)
            {
                return null;
            }
            else
            {
                // Children are applied in rule order, oldest first. When two stored rules write
                // the same field, such as "border" and "border-left", the later-set one wins.
                for (int i = 0; i < Props.Count; i++)
                {
                    if (StyleMeta.IsChild(name, Props[i]))
                    {
                        returnValue = assembleChildRecurse(meta, Props[i], returnValue);
                    }
                }
            }

            return returnValue;
        }

        /// <summary>
        /// This method attempts to assemble the value of a rule from its parent rules, assuming the value is not otherwise defined.
        /// </summary>
        /// <param name="name">The rule name whose value is to be assembled.</param>
        /// <returns>The assembled rule, or null if it can't be assembled.</returns>
        private object AssembleFromParents(string name, StyleRuleMeta meta)
        {
            // Only the most recently set parent counts. Example: after "margin" then "padding",
            // reading "padding-left" comes from "padding", if it is the matching parent.
            int i = IndexOfParent(name);
            if (i != -1)
            {
                // A direct parent needs a single field read. A null stored parent gives null
                // rather than an exception from the reflection read.
                if (Props[i] == meta.ParentRuleName)
                {
                    object val = Rules[meta.ParentRuleName];
                    if (val != null)
                        return ReflectionHelp.GetFieldOrProperty(meta.Parent.Type, val, meta.ParentPropertyName);
                }
                else
                {
                    // A farther ancestor is read through each level between it and this rule.
                    return assembleParentRecurse(meta, Props[i]);
                }
            }
            return null;
        }

        /// <summary>
        /// This method attempts to assemble the localized the value of a rule, assuming the value is not otherwise defined.
        /// </summary>
        /// <param name="ruleName">The rule name whose value is to be assembled.</param>
        /// <returns>The assembled rule, or null if it can't be assembled.</returns>
        private object Assemble(string ruleName)
        {
            object returnValue = null;  // The return value.
            StyleRuleMeta meta = StyleMeta.Get(ruleName);   //The description of the rule.

            if (meta != null)
            {
                // The metadata default is kept only when the rule has no parent. When it has one,
                // AssembleFromParents replaces it, even with null, and the children are tried
                // next.
                returnValue = meta.DefaultValue;
                if (meta.DescribesParent)
                {
                    returnValue = AssembleFromParents(ruleName, meta);
                }

                // Assembly from children runs only if nothing came from a parent. A stored parent
                // therefore outranks stored children when reading.
                if (returnValue == null && meta.DescribesChildren)
                {
                    returnValue = AssembleFromChildren(ruleName, meta);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Rebuilds cValue, the value of rule cMeta, with the set rule's value placed at its
        /// position in the hierarchy. Example: setting "border-left" inside "border" reads
        /// Border.Left, replaces it, and returns the updated Border.
        /// </summary>
        private object chainParentRecurse(string setName, object setValue, StyleRuleMeta cMeta, object cValue)
        {
            if (cMeta.Name == setName)
                return setValue;
            else
            {
                int i = IndexOfChild(cMeta, setName);
                if (i != -1)
                {
                    StyleRuleMeta newMeta = cMeta.Children[i];

                    object newValue = setValue;
                    // A direct child takes setValue as it is. Only a deeper descendant needs its
                    // intermediate value read out and rebuilt first.
                    if (newMeta.Name != setName)
                    {
                        newValue = ReflectionHelp.GetFieldOrProperty(cMeta.Type, cValue, newMeta.ParentPropertyName);
                        newValue = chainParentRecurse(setName, setValue, newMeta, newValue);
                    }

                    // Write-back returns the owner object. For a struct type the new copy must be
                    // the one returned, or the change is lost.
                    cValue = ReflectionHelp.SetFieldOrProperty(cMeta.Type, cValue, newMeta.ParentPropertyName, newValue);
                    return cValue;
                }
                else throw new KeyNotFoundException("Child Not Found: " + cMeta.Name + "." + setName);
            }
        }

        private void ChainToParent(StyleRuleMeta meta, string parentName, object setValue)
        {
            if (StyleMeta.IsParent(meta, parentName))
            {
                StyleRuleMeta parentMeta = StyleMeta.Get(parentName);
                if (parentMeta != null)
                {
                    // The indexer is used rather than TryGetValue. IsParent has already matched a
                    // name taken from Props, and Props and Rules hold the same keys.
                    object parentValue = Rules[parentName];
                    // The parent value is rebuilt by reading the path down to the set rule,
                    // swapping in the new value, and writing each level back up. The result is
                    // stored back because SetFieldOrProperty returns the updated owner, which
                    // matters for value types held boxed in the dictionary.
                    parentValue = chainParentRecurse(meta.Name, setValue, parentMeta, parentValue);
                    Rules[parentName] = parentValue;
                }
            }
        }

        /// <summary>
        /// Descends from a parent value to the requested descendant by reading one field per level.
        /// Each step uses the parent type of the next metadata node.
        /// </summary>
        private object chainChildRecurse(StyleRuleMeta cMeta, String cProp, object setValue)
        {
            if (cMeta.Name == cProp)
                return setValue;
            else
            {
                int i = IndexOfChild(cMeta, cProp);
                if (i != -1)
                {
                    cMeta = cMeta.Children[i];
                    object newValue = ReflectionHelp.GetFieldOrProperty(cMeta.Parent.Type, setValue, cMeta.ParentPropertyName);
                    return chainChildRecurse(cMeta, cProp, newValue);
                }
                else throw new KeyNotFoundException("Child Not Found: " + cMeta.Name + "." + cProp);
            }
        }

        private bool ChainToChild(StyleRuleMeta meta, object setValue, string childName)
        {
            if (StyleMeta.IsChild(meta.Name, childName))
            {
                // The child's stored value is replaced outright by the field pulled out of the new
                // parent value. Any separate value the child held before is lost.
                Rules[childName] = chainChildRecurse(meta, childName, setValue);
                return true;
            }
            return false;
        }

        /// <summary>
        /// This method attempts to chain a rule value to the rule specified as its parent or children, should any exist.
        /// </summary>
        /// <param name="name">The rule name to chain.</param>
        /// <param name="value">The value to have chained.</param>
        private void Chain(string name, object value)
        {
            // Chaining keeps the parent and child forms of a rule in step. When a compound rule
            // such as "padding" is set, every child already present ("padding-left" and so on) is
            // rewritten from it. When a child is set, every parent already present has the
            // matching field replaced. Rules that are not yet in the style are never created here.
            StyleRuleMeta meta = StyleMeta.Get(name);
            if (meta != null)
            {
                int i;
                // Walks the rule order from newest to oldest. The rule just set is now last,
                // because _AddOrUpdate appended it, so the loop also meets that rule itself. It is
                // neither a child nor a parent of itself.
                for (i = Props.Count - 1; i > -1; i--)
                {
                    string str = Props[i];
                    bool levelSplits = true;

                    if (meta.DescribesChildren)
                    {
                        // A rule that matched as a child is not also tried as a parent. For a rule
                        // that describes both levels, one stored rule is changed in only one
                        // direction.
                        levelSplits = !ChainToChild(meta, value, str);
                    }

                    if (levelSplits && meta.DescribesParent)
                    {
                        ChainToParent(meta, str, value);
                    }
                }
            }
        }

        /// <summary>
        /// A box relative to this style's rectangle. Layers keep such bounds, so they stay right
        /// when the control only moves.
        /// </summary>
        Microsoft.Xna.Framework.Rectangle LayerBounds(ScalarRectangle box)
        {
            Microsoft.Xna.Framework.Rectangle bounds = (Microsoft.Xna.Framework.Rectangle)box;
            Microsoft.Xna.Framework.Point origin = ((Microsoft.Xna.Framework.Rectangle)Rectangle).Location;
            bounds.Offset(-origin.X, -origin.Y);
            return bounds;
        }

        /// <summary>
        /// Keeps one layer per drawable rule, matched by type and name. A layer is created the
        /// first time its rule has content, updated each later call, and removed when the rule is
        /// gone or empty. The list is then sorted by draw order: backgrounds 1, images 2,
        /// foreground 4, text 5, border 6.
        /// </summary>
        public virtual List<RenderLayer> UpdateRenderLayers(Control owner, List<RenderLayer> layers)
        {
            if (HasRule(BORDER) || HasRule(BORDER_TOP) || HasRule(BORDER_BOTTOM) || HasRule(BORDER_LEFT) || HasRule(BORDER_RIGHT))
            {
                Border debordit = Border;
                BoxLayer bl = layers.FirstOrDefault(rl => rl is BoxLayer && rl.Name == Style.BORDER) as BoxLayer;

                if (bl == null)
                {
                    bl = new BoxLayer(debordit);
                    layers.Add(bl);
                }

                bl.Name = Style.BORDER;
                // The border takes the full rectangle. The fills take the border box or padding
                // box, so they sit inside it.
                bl.CurrentBounds = LayerBounds(Rectangle);
                bl.DrawOrder = 6;
                bl.Border = debordit;
            }
            else
            {
                BoxLayer bl = layers.FirstOrDefault(rl => rl is BoxLayer && rl.Name == Style.BORDER) as BoxLayer;
                if (bl != null)
                {
                    layers.Remove(bl);
                }
            }

            // Text with a null or empty value removes the text layer rather than drawing an empty
            // one.
            if (this["text"] != null && this["text"] is Text && !String.IsNullOrEmpty(((Text)this["text"]).Value))
            {
                Text newText = (Text)this["text"];

                TextLayer tl = layers.FirstOrDefault(rl => rl is TextLayer && rl.Name == Style.TEXT) as TextLayer;

                if (tl == null)
                {
                    tl = new TextLayer(newText);
                    layers.Add(tl);
                }

                tl.Name = Style.TEXT;
                tl.CurrentBounds = LayerBounds(PaddingBox);
                // Scroll is negated for the offset, so a positive scroll moves the text left and
                // up, as it moves the children.
                tl.Offset = new Vector2(-Scroll.X, -Scroll.Y);
                tl.DrawOrder = 5;
                tl.Text = newText;
            }
            else
            {
                TextLayer tl = layers.FirstOrDefault(rl => rl is TextLayer && rl.Name == Style.TEXT) as TextLayer;

                if (tl != null)
                {
                    layers.Remove(tl);
                }
            }

            // A colour style whose value is null removes the layer.
            if (this["back-color"] != null && this["back-color"] is ColorStyle && ((ColorStyle)this["back-color"]).Value != null)
            {
                //Fill BorderBox with a color, which is the background.
                ColorStyle customBackCol = (ColorStyle)Get(Style.BACK_COLOR);

                ColorLayer backCLayer = layers.FirstOrDefault(rl => rl is ColorLayer && rl.Name == Style.BACK_COLOR) as ColorLayer;

                if (backCLayer == null)
                {
                    // A new layer starts from the default colour style and gets the real one a few
                    // lines below.
                    backCLayer = new ColorLayer(ColorStyle.Default);
                    backCLayer.Name = Style.BACK_COLOR;
                    backCLayer.DrawOrder = 1;
                    layers.Add(backCLayer);
                }

                backCLayer.CurrentBounds = LayerBounds(BorderBox);
                backCLayer.Color = customBackCol;
            }
            else
            {
                ColorLayer backCLayer = layers.FirstOrDefault(rl => rl is ColorLayer && rl.Name == Style.BACK_COLOR) as ColorLayer;

                if (backCLayer != null)
                {
                    layers.Remove(backCLayer);
                }
            }

            if (this["fore-color"] != null && this["fore-color"] is ColorStyle && ((ColorStyle)this["fore-color"]).Value != null)
            {
                ColorStyle customForeCol = (ColorStyle)this["fore-color"];

                ColorLayer foreCLayer = layers.FirstOrDefault(rl => rl is ColorLayer && rl.Name == Style.FORE_COLOR) as ColorLayer;

                // An existing layer is updated only when its colour or bounds differ. New layers
                // always get both.
                if (foreCLayer == null ||
                    (!foreCLayer.Color.Equals(customForeCol) || foreCLayer.CurrentBounds != Rectangle.ToRectangle()))
                {
                    if (foreCLayer == null)
                    {
                        foreCLayer = new ColorLayer();
                        foreCLayer.Name = Style.FORE_COLOR;
                        foreCLayer.DrawOrder = 4;
                        layers.Add(foreCLayer);
                    }

                    foreCLayer.CurrentBounds = LayerBounds(PaddingBox);
                    foreCLayer.Color = customForeCol;
                }
            }
            else
            {
                ColorLayer foreCLayer = layers.FirstOrDefault(rl => rl is ColorLayer && rl.Name == Style.FORE_COLOR) as ColorLayer;

                if (foreCLayer != null)
                {
                    layers.Remove(foreCLayer);
                }
            }

            if (this["fore-grad"] != null && this["fore-grad"] is GradientStyle)
            {
                Gradient gred = ((GradientStyle)this["fore-grad"]).Value;
                // A gradient that is not visible removes its layer instead of keeping an idle one.
                if (gred.IsVisible)
                {
                    GradientStyle foreGrad = (GradientStyle)this["fore-grad"];

                    GradientLayer foreGLayer = layers.FirstOrDefault(rl => rl is GradientLayer && rl.Name == Style.FORE_GRAD) as GradientLayer;

                    if (foreGLayer == null)
                    {
                        foreGLayer = new GradientLayer();
                        foreGLayer.Name = Style.FORE_GRAD;
                        foreGLayer.DrawOrder = 4;
                        layers.Add(foreGLayer);
                    }

                    foreGLayer.CurrentBounds = LayerBounds(PaddingBox);
                    foreGLayer.Gradient = foreGrad;
                }
                else
                {
                    GradientLayer foreGLayer = layers.FirstOrDefault(rl => rl is GradientLayer && rl.Name == Style.FORE_GRAD) as GradientLayer;

                    if (foreGLayer != null)
                    {
                        layers.Remove(foreGLayer);
                    }
                }
            }
            else
            {
                GradientLayer foreGLayer = layers.FirstOrDefault(rl => rl is GradientLayer && rl.Name == Style.FORE_GRAD) as GradientLayer;

                if (foreGLayer != null)
                {
                    layers.Remove(foreGLayer);
                }
            }

            if (this["back-grad"] != null && this["back-grad"] is GradientStyle)
            {
                Gradient gred = ((GradientStyle)this["back-grad"]).Value;
                if (gred.IsVisible)
                {
                    GradientStyle backGrad = (GradientStyle)this["back-grad"];

                    GradientLayer backGLayer = layers.FirstOrDefault(rl => rl is GradientLayer && rl.Name == Style.BACK_GRAD) as GradientLayer;

                    if (backGLayer == null)
                    {
                        backGLayer = new GradientLayer();
                        backGLayer.Name = Style.BACK_GRAD;
                        backGLayer.DrawOrder = 1;
                        layers.Add(backGLayer);
                    }

                    backGLayer.CurrentBounds = LayerBounds(BorderBox);
                    backGLayer.Gradient = backGrad;
                }
                else
                {
                    GradientLayer backGLayer = layers.FirstOrDefault(rl => rl is GradientLayer && rl.Name == Style.BACK_GRAD) as GradientLayer;

                    if (backGLayer != null)
                    {
                        layers.Remove(backGLayer);
                    }
                }
            }
            else
            {
                GradientLayer backGLayer = layers.FirstOrDefault(rl => rl is GradientLayer && rl.Name == Style.BACK_GRAD) as GradientLayer;

                if (backGLayer != null)
                {
                    layers.Remove(backGLayer);
                }
            }

            if (this["back-image"] != null && this["back-image"] is ImageStyle)
            {
                // An image needs either a registered name or a texture. With neither, its layer is
                // removed.
                if (!String.IsNullOrEmpty(((ImageStyle)this["back-image"]).Name) || ((ImageStyle)this["back-image"]).Texture != null)
                {
                    ImageStyle backImg = (ImageStyle)this["back-image"];

                    ImageLayer backILayer = layers.FirstOrDefault(rl => rl is ImageLayer && rl.Name == Style.BACK_IMAGE) as ImageLayer;

                    if (backILayer == null)
                    {
                        backILayer = new ImageLayer();
                        backILayer.Name = Style.BACK_IMAGE;
                        backILayer.DrawOrder = 2;
                        layers.Add(backILayer);
                    }

                    backILayer.CurrentBounds = LayerBounds(BorderBox);
                    backILayer.Image = backImg;
                }
                else
                {
                    ImageLayer backILayer = layers.FirstOrDefault(rl => rl is ImageLayer && rl.Name == Style.BACK_IMAGE) as ImageLayer;

                    if (backILayer != null)
                    {
                        layers.Remove(backILayer);
                    }
                }
            }
            else
            {
                ImageLayer backILayer = layers.FirstOrDefault(rl => rl is ImageLayer && rl.Name == Style.BACK_IMAGE) as ImageLayer;

                if (backILayer != null)
                {
                    layers.Remove(backILayer);
                }
            }

            if (this["fore-image"] != null && this["fore-image"] is ImageStyle)
            {
                if (!String.IsNullOrEmpty(((ImageStyle)this["fore-image"]).Name) || ((ImageStyle)this["fore-image"]).Texture != null)
                {
                    ImageStyle foreImg = (ImageStyle)this["fore-image"];

                    ImageLayer foreILayer = layers.FirstOrDefault(rl => rl is ImageLayer && rl.Name == Style.FORE_IMAGE) as ImageLayer;

                    if (foreILayer == null)
                    {
                        foreILayer = new ImageLayer();
                        foreILayer.Name = Style.FORE_IMAGE;
                        foreILayer.DrawOrder = 2;
                        layers.Add(foreILayer);
                    }

                    foreILayer.CurrentBounds = LayerBounds(BorderBox);
                    foreILayer.Image = foreImg;
                }
                else
                {
                    ImageLayer foreILayer = layers.FirstOrDefault(rl => rl is ImageLayer && rl.Name == Style.FORE_IMAGE) as ImageLayer;

                    if (foreILayer != null)
                    {
                        layers.Remove(foreILayer);
                    }
                }
            }
            else
            {
                ImageLayer foreILayer = layers.FirstOrDefault(rl => rl is ImageLayer && rl.Name == Style.FORE_IMAGE) as ImageLayer;

                if (foreILayer != null)
                {
                    layers.Remove(foreILayer);
                }
            }

            // Equal draw orders keep no defined relative order, because List.Sort is not stable.
            layers.Sort((rl1, rl2) => rl1.DrawOrder.CompareTo(rl2.DrawOrder));

            return layers;
        }

        /// <summary>
        /// Turns relative scalars into pixel offsets and overwrites the stored values. Rules
        /// flagged "inside" resolve against this control's own size instead of the container size.
        /// Example: with the width stored as 50% and a container 400 wide, the width becomes 200.
        /// </summary>
        public void ConvertScalars(Scalar2 containerSize)
        {
            for (int i = 0; i < this.Props.Count; i++)
            {
                string propertyName = this.Props[i];
                StyleRuleMeta meta = StyleMeta.Get(propertyName);

                if (meta != null && !meta.Flags.Contains("ignore"))
                {
                    Scalar2 resolverSize = containerSize;
                    // Size is read before its own rule is converted in this loop. It may already
                    // be in pixels if "size" comes earlier in the rule order.
                    if (meta.Flags.Contains("inside"))
                        resolverSize = this.Size.ToOffset(resolverSize);

                    object propertyValue = this.Rules[propertyName];

                    // Two-axis values use both dimensions. One-axis values use the dimension their
                    // metadata names.
                    if (propertyValue is XEL.GUI.IScalarHostTwo)
                    {
                        // The conversion writes directly into Rules. It does not flag a change and
                        // does not chain, so parent and child forms are not updated from it.
                        this.Rules[propertyName] = ((XEL.GUI.IScalarHostTwo)propertyValue).ToOffsetI((float)resolverSize.X, (float)resolverSize.Y);
                    }
                    else
                    {
                        if (propertyValue is XEL.GUI.IScalarHostOne)
                        {
                            if (meta.IsHorizontal)
                            {
                                this.Rules[propertyName] = ((XEL.GUI.IScalarHostOne)propertyValue).ToOffsetI((float)resolverSize.X);
                            }

                            // A rule marked both horizontal and vertical ends with the vertical
                            // result, because the second write replaces the first.
                            if (meta.IsVertical)
                            {
                                this.Rules[propertyName] = ((XEL.GUI.IScalarHostOne)propertyValue).ToOffsetI((float)resolverSize.Y);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same conversion as ConvertScalars, but only for names in ChangeList, measured in a
        /// Vector2 container size. Metadata flagged "ignore" is not skipped here.
        /// </summary>
        public void ConvertScalarsForChanged(Vector2 containerSize)
        {
            for (int i = 0; i < this.ChangeList.Count; i++)
            {
                string propertyName = this.ChangeList[i];
                // A removal entry or a removed rule is skipped; later changes are still converted.
                if (!HasRule(propertyName))
                    continue;

                StyleRuleMeta meta = StyleMeta.Get(propertyName);

                if (meta != null)
                {
                    Vector2 resolverSize = containerSize;
                    if (meta.Flags.Contains("inside"))
                        resolverSize = this.Size.ToVector2(resolverSize);

                    object propertyValue = this.Rules[propertyName];

                    if (propertyValue is XEL.GUI.IScalarHostTwo)
                    {
                        this.Rules[propertyName] = ((XEL.GUI.IScalarHostTwo)propertyValue).ToOffsetI(resolverSize.X, resolverSize.Y);
                    }
                    else
                    {
                        if (propertyValue is XEL.GUI.IScalarHostOne)
                        {
                            if (meta.IsHorizontal)
                            {
                                this.Rules[propertyName] = ((XEL.GUI.IScalarHostOne)propertyValue).ToOffsetI(resolverSize.X);
                            }

                            if (meta.IsVertical)
                            {
                                this.Rules[propertyName] = ((XEL.GUI.IScalarHostOne)propertyValue).ToOffsetI(resolverSize.Y);
                            }
                        }
                    }
                }
            }
        }

        #region Style Application
        /// <summary>
        /// The high style's rules are set over a copy of the low style, so high wins wherever both
        /// define a rule. Neither input style is changed.
        /// </summary>
        public static Style Combine(Style high, Style low)
        {
            Style result = new Style(low);
            high.ApplyTo(result);

            return result;
        }


        protected void ApplyChange(string name, Style target)
        {
            // A name beginning with "!" stands for a recorded removal, and is replayed as a
            // removal on the target.
            if (name[0] == '!')// Check removal symbol.
            {
                target.RemoveRule(name.Substring(1));
            }
            else if (HasRule(name))
            {
                object value = Rules[name];

                // Again, we need to clone the value.
                if (value != null)
                    value = ReflectionHelp.Rebox(value.GetType(), value);

                // Set on the target flags, chains and reorders there, so the target's change
                // list and derived values follow.
                target.Set(name, value);
            }
        }

        /// <summary>
        /// Only control-type styles with an owner forward values, and then to the owner's clean
        /// cascaded style.
        /// </summary>
        protected void PostSet(string name, object value)
        {
            if (this.Owner != null)
            {
                switch (Type)
                {
                    case StyleType.Control:
                        PostSetToCascaded(name, value);
                        break;
                }
            }
        }

        protected void PostSetToCascaded(string name, object value)
        {
            if (Owner.CascadedStyleClean != null)
            {
                Owner.CascadedStyleClean.Set(name, value);
                // A forwarded rule is taken off this style's change list so that it is not applied
                // a second time.
                if (ChangeList.Contains(name)) ChangeList.Remove(name);
            }
        }

        protected void PostSetToRender(string name, object value)
        {
            if (Owner.RenderStyleClean != null)
            {
                Owner.RenderStyleClean.Set(name, value);
                if (ChangeList.Contains(name)) ChangeList.Remove(name);
            }
        }

        /// <summary>
        /// This method applies the changes you made to this style to another style.
        /// </summary>
        /// <param name="target">The style to receive the changes.</param>
        public void ApplyChangesTo(Style target)
        {
            // Replays changes in the order they were last made. The list is not cleared
            // afterwards; call ClearChanges for that.
            for (int i = 0; i < this.ChangeList.Count; i++)
            {
                string name = this.ChangeList[i];
                ApplyChange(name, target);
            }
        }

        /// <summary>
        /// Passes your applied values into a less important style sheet.
        /// Typically used for style precedence, de-cascading, proxies, inheritance, etc.
        /// </summary>
        /// <param name="recipient">The style to receive the rules.</param>
        public void ApplyTo(Style recipient)
        {
            // Applies in rule order, oldest first, so the recipient ends with the same recency
            // order for these rules. Applying a compound rule chains into the recipient's existing
            // children.
            for (int i = 0; i < this.Props.Count; i++)
            {
                String propName = Props[i];
                object value = Rules[propName];

                // Again, we need to clone the value.
                if (value != null)
                    value = ReflectionHelp.Rebox(value.GetType(), value);

                recipient.Set(propName, value);
            }
        }
        #endregion
    }
}
