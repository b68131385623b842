/*
 * Text bundles a string with how it is rendered: colour, font descriptor, alignment, wrapping,
 * shadow, scale and an optional mask character. It converts to and from plain strings implicitly.
 * TextShadow holds a drop shadow's offset, size and colour. TextScrolling makes a control's style
 * height grow to fit its wrapped text. It reacts to "text-value" style changes and also runs once
 * on the control's first update.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Input;

namespace XEL.GUI
{
    public struct Text
    {
        public string Value;
        public IColor Color;
        public HorizontalAlign AlignX;
        public VerticalAlign AlignY;
        public FontDescriptor Font;
        public bool WordWrap;
        public TextShadow Shadow;
        public float Scale;
        public char? MaskCharacter;

        /// <summary>
        /// The font is resolved on every read through the font manager, so an unknown descriptor
        /// gives the default font.
        /// </summary>
        public SpriteFont SFont { get { return Xel.Assets.Fonts[Font]; } }

        /// <summary>
        /// The default FontDescriptor has a null Name, so SFont resolves through an empty key. The
        /// text is transparent, top-left aligned, wrapped and at scale 1.
        /// </summary>
        public Text(string text)
                    : this(text, HSL.Transparent, new FontDescriptor()){ }
        public Text(string text, IColor color, FontDescriptor font)
            : this(text, color, font, new TextShadow(), HorizontalAlign.Left, VerticalAlign.Top, true, 1.0f) { }
        public Text(string text, IColor color, FontDescriptor font, TextShadow shadow, HorizontalAlign alignX, VerticalAlign alignY, bool wrap, float scale)
        {
            Value = text;
            Color = color;
            Font = font;
            Shadow = shadow;
            AlignX = alignX;
            AlignY = alignY;
            WordWrap = wrap;
            Scale = scale;
            MaskCharacter = null;
        }

        /// <summary>
        /// This lets a plain string be assigned wherever a Text is expected, using the defaults of
        /// Text(string).
        /// </summary>
        public static implicit operator Text(string textValue)
        {
            return new Text(textValue);
        }

        public static implicit operator string(Text text)
        {
            return text.Value;
        }
    }

    public struct TextShadow
    {
        public Vector2 Offset;
        public float Size;
        public IColor Color;

        public TextShadow(Vector2 off, float size, IColor color)
        {
            Offset = off;
            Size = size;
            Color = color;
        }
        public TextShadow(float xOff, float yOff, float size, IColor color)
            : this(new Vector2(xOff, yOff), size, color) { }

        public TextShadow(float xOff, float yOff, IColor color) 
            : this(xOff, yOff, 1.0f, color) { }

        public override string ToString()
        {
            return string.Format("{0} {1} {2} {3}", Offset.X, Offset.Y, Size, Color);
        }
    }

    public static class TextScrolling
    {
        public static void AddSetHeightOnTextChange(Control ctrl)
        {
            // The style event handles later text changes. The OnUpdate hook sizes the control once
            // after attaching.
            ctrl.Style.AddEvent("text-value", SetHeightOnTextChange);
            ctrl.Events.OnUpdate += RunSetHeight;
        }

        static void RunSetHeight(Control ctrl)
        {
            SetHeightOnTextChange(ctrl.Style, null);
            // The handler removes itself, so it runs only on the first update after
            // AddSetHeightOnTextChange.
            ctrl.Events.OnUpdate -= RunSetHeight;
        }

        static void SetHeightOnTextChange(Style s, string prop)
        {
            Control ctrl = s.Owner;
            if (ctrl != null)
            {
                SetHeight(ctrl);
            }
        }

        public static void SetHeight(Control ctrl)
        {
            // Measures the style's own text with wrapping on, at the rendered width and scale 1,
            // using the cascaded font, and keeps only the height.
            float cursorAdvance = GUI.Layers.TextLayer.Measure(ctrl.CascadedStyle.Text.SFont, ctrl.Style.Text, true, ctrl.RenderStyle.Width, 1f).Y;

            // The result is never below the current rendered height, so the height only grows. For
            // example, measured 40 with rendered 60 gives 60.
            cursorAdvance = Math.Max(cursorAdvance, ctrl.RenderStyle.Height);

            // Writes only when the value differs, so an unchanged height leaves the style
            // untouched.
            if (ctrl.Style.Height != cursorAdvance)
                ctrl.Style.Height = cursorAdvance;
        }
    }
}
