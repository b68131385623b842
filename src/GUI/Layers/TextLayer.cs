/*
 * Draws multi-line text into a cached layer. The text is optionally word-wrapped to the rectangle
 * width and split on line feeds. It is then measured and aligned as one block within the
 * rectangle, and each line is aligned again within the block's widest line. Changes to Text and
 * Offset, and any Clip assignment, mark the cache for repaint; Update does too when bounds are
 * invalid. The static helpers are shared by this drawing path and by callers that draw text
 * without a layer.
 */
using System;
using System.Text;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

using XEL.Graphics;

namespace XEL.GUI.Layers
{
    public class TextLayer : CachedLayer
    {
        public SpriteFont Font
        {
            get { return Text.SFont; }
        }

        private bool _clip;
        public bool Clip
        {
            get { return _clip; }
            // Assigning Clip always flags a repaint, even when the value is the same.
            set { _clip = value; Cache.NeedsPaint = true; }
        }

        private Text _text;
        public Text Text
        {
            get { return _text; }
            set
            {
                // Equal values are ignored, so reassigning the same text does not force a repaint.
                if (!_text.Equals(value))
                {
                    _text = value;
                    Cache.NeedsPaint = true;
                }
            }
        }

        private Vector2 _offset;
        public Vector2 Offset
        {
            get { return _offset; }
            set
            {
                if (!_offset.Equals(value))
                {
                    _offset = value;
                    Cache.NeedsPaint = true;
                }
            }
        }

        public TextLayer() : base()
        {
            Text = default(Text);
        }
        public TextLayer(string text) : base()
        {
            // Relies on an implicit conversion from string to Text.
            Text = text;
        }
        public TextLayer(Text text) : base()
        {
            Text = text;
        }
        public TextLayer(TextLayer toCopy) : base(toCopy)
        {
            Text = toCopy.Text;
            Offset = toCopy.Offset;
            Clip = toCopy.Clip;
        }
        public override RenderLayer Copy()
        {
            return new TextLayer(this);
        }

        public override void Update()
        {
            // When bounds are invalid, the mask is refreshed from MaskSource's cached texture if
            // there is one, and a repaint is always flagged.
            if (BoundsInvalid)
            {
                if (MaskSource != null && MaskSource.Cache != null)
                    Mask = MaskSource.Cache.Texture;

                Cache.NeedsPaint = true;
            }
        }

        public override void DrawLayer(Rectangle rect)
        {
            // Nothing is drawn for empty text, a null colour, or a colour whose Comp4 is 0.
            if (string.IsNullOrEmpty(Text.Value) || Text.Color == null || Text.Color.Comp4 == 0f) return;

            Vector2 size;
            
            string text = Text.Value;
            if (Text.WordWrap)
                text = WrapText(Font, text, rect.Width, Text.Scale);

            string[] lines = text.Split(new char[] { '\n' });
            Vector2 pos = new Vector2(rect.X, rect.Y) + Offset;
            // bounds.X is the widest line and bounds.Y is the sum of all line heights.
            Vector2 bounds = MeasureLines(Font, lines, Text.Scale);
            Vector2 align = GetAlignOffset(rect, Text.AlignX, Text.AlignY, bounds);

            // Vertical alignment is applied once for the whole block; horizontal alignment is
            // recomputed for each line below.
            pos.Y += align.Y;
            
            // Opens its own 2D pass only while the cache is active.
            if(Cache.Active)
                Xel.Graphics.Begin2D();

            for (int i = 0; i < lines.Length; i++)
            {
                var curr = lines[i];

                size = Font.MeasureString(curr) * Text.Scale;

                // Example: block width 200 and a line of 120 leave 80 to spare. Center adds 40 and
                // Right adds 80. With rect width 300, Center's align.X is 150 - 100 = 50, so the
                // line starts 90 in and its middle sits at 150.
                float extraXPerLine = bounds.X - size.X;

                pos.X = rect.X + Offset.X + align.X;
                switch (Text.AlignX)
                {
                    case HorizontalAlign.Center:
                        pos.X += extraXPerLine / 2f;
                        break;
                    case HorizontalAlign.Right:
                        pos.X += extraXPerLine;
                        break;
                    case HorizontalAlign.Left:
                        break;
                }

                // The shadow is drawn first at its offset, so the main text is drawn over it.
                if (Text.Shadow.Color != null && Text.Shadow.Color.Comp4 > 0f)
                    Xel.Graphics.DrawText(Font, curr, pos.X + Text.Shadow.Offset.X, pos.Y + Text.Shadow.Offset.Y, Text.Shadow.Color, Text.Scale);

                Xel.Graphics.DrawText(Font, curr, pos.X, pos.Y, Text.Color, Text.Scale);

                // Each line advances by its own measured height, not by a fixed line height.
                pos.Y += size.Y;
            }
            
            if(Cache.Active)
                Xel.Graphics.End2D();
        }

        /// <summary>
        /// Same layout as DrawLayer, but no Offset is applied and there is no empty-text or colour
        /// check. It always wraps its drawing in its own Begin2D/End2D pass, and the shadow is
        /// optional.
        /// </summary>
        public static void DrawText(SpriteFont font, string text, IColor color, Rectangle rect, HorizontalAlign alignX = HorizontalAlign.Left, VerticalAlign alignY = VerticalAlign.Top, bool wordWrap = true, TextShadow? shadow = null, float scale = 1f)
        {
            if (wordWrap)
                text = WrapText(font, text, rect.Width, scale);

            Vector2 size;

            string[] lines = text.Split(new char[] { '\n' });
            Vector2 pos = new Vector2(rect.X, rect.Y);
            Vector2 bounds = MeasureLines(font, lines, scale);
            Vector2 align = GetAlignOffset(rect, alignX, alignY, bounds);

            pos.Y += align.Y;

            Xel.Graphics.Begin2D();

            for (int i = 0; i < lines.Length; i++)
            {
                var curr = lines[i];

                size = font.MeasureString(curr) * scale;

                float extraXPerLine = bounds.X - size.X;

                pos.X = rect.X + align.X;
                switch (alignX)
                {
                    case HorizontalAlign.Center:
                        pos.X += extraXPerLine / 2f;
                        break;
                    case HorizontalAlign.Right:
                        pos.X += extraXPerLine;
                        break;
                }

                if (shadow.HasValue && shadow.Value.Color != null && shadow.Value.Color.Comp4 > 0f)
                    Xel.Graphics.DrawText(font, curr, pos.X + shadow.Value.Offset.X, pos.Y + shadow.Value.Offset.Y, shadow.Value.Color, scale);

                Xel.Graphics.DrawText(font, curr, pos.X, pos.Y, color, scale);

                pos.Y += size.Y;
            }

            Xel.Graphics.End2D();
        }

        public static string WrapText(SpriteFont spriteFont, string text, float maxLineWidth, float scale = 1f)
        {
            // Text is wrapped only when a font is given and the text contains a space. Otherwise
            // only the trimming and space removal at the end apply.
            if (spriteFont != null && text.Contains(' '))
            {
                float spaceWidth = spriteFont.MeasureString(" ").X * scale;
                
                var builder = new StringBuilder();
                // A CRLF, a lone LF or a lone CR each end one paragraph.
                string[] paragraphs = text.Split(new string[] { "\r\n", "\n", "\r" }, StringSplitOptions.None);
                for(int p = 0; p < paragraphs.Length; p++) {
                    var row = new StringBuilder();
                    string[] words = paragraphs[p].Split(new char[] { ' ' });
                    float length = 0;

                    for(int i = 0; i < words.Length; i++) {
                        Vector2 size = spriteFont.MeasureString(words[i]) * scale;
                        // The trailing space is counted in length but left out of this check, so a
                        // word that would fill the line exactly moves to the next line.
                        // The first word of a row stays on it even when it is too wide, so no row
                        // starts empty.
                        if(length + size.X < maxLineWidth || length == 0) {
                            // Example: with max width 100, space 5 and words of width 40, 40 and
                            // 30, length goes 0 → 45 → 90. The third word fails the check, since
                            // 90 + 30 = 120 is not under 100, so it starts a new row with length
                            // 35.
                            length += size.X + spaceWidth;
                        } else {
                            row.Append("\n");
                            length = size.X + spaceWidth;
                        }
                        // Every word is followed by a space. The final Replace removes the one
                        // left before each line feed, and TrimEnd removes the last, so the example
                        // yields "w1 w2\nw3".
                        row.Append(words[i] + " ");
                    }
                    // Rows end in LF alone on every platform, as callers split only on LF.
                    builder.Append(row.ToString() + "\n");
                }
                text = builder.ToString();
            }
            // TrimEnd with an empty array removes trailing whitespace, including the line feed
            // added after the last paragraph.
            text = text.TrimEnd(new char[0]);
            text = text.Replace(" \n", "\n");
            return text;
        }

        public static Vector2 Measure(SpriteFont sf, string text, bool wrap, float maxWidth, float scale = 1f)
        {
            // Uses the same wrap and LF split as the drawing code, so the result matches the drawn
            // block when given the same width and scale.
            if (wrap)
                text = WrapText(sf, text, maxWidth, scale);

            string[] lines = text.Split(new char[] { '\n' });
            return MeasureLines(sf, lines, scale);
        }
        /// <summary>
        /// Width is the widest line and height is the sum of the line heights, both scaled. A null
        /// font gives zero.
        /// </summary>
        public static Vector2 MeasureLines(SpriteFont sf, string[] lines, float scale = 1f)
        {
            var measure = Vector2.Zero;
            if (sf != null)
            {
                for (int i = 0; i < lines.Length; i++)
                {
                    var curr = sf.MeasureString(lines[i]) * scale;
                    measure.Y += curr.Y;
                    if (curr.X > measure.X)
                        measure.X = curr.X;
                }
            }
            return measure;
        }
        public static Vector2 GetAlignOffset(Rectangle rect, HorizontalAlign hAlign, VerticalAlign vAlign, Vector2 fontSize)
        {
            var align = Vector2.Zero;
            switch (hAlign)
            {
                case HorizontalAlign.Center:
                    // rect.Width / 2 is integer division, so an odd width rounds down. Example:
                    // width 301 and text width 100 give 150 - 50 = 100.
                    align.X += rect.Width / 2 - fontSize.X / 2f;
                    break;
                case HorizontalAlign.Right:
                    align.X += rect.Width - fontSize.X;
                    break;
                case HorizontalAlign.Left:
                    break;
            }
            switch (vAlign)
            {
                case VerticalAlign.Center:
                    align.Y += rect.Height / 2 - fontSize.Y / 2f;
                    break;
                case VerticalAlign.Bottom:
                    align.Y += rect.Height - fontSize.Y;
                    break;
                case VerticalAlign.Top:
                    break;
            }
            return align;
        }
    }
}
