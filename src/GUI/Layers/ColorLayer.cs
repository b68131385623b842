/*
 * Fills part of a rectangle with one color, taken from a ColorStyle that also carries the fill's
 * size and position. Update and Paint do nothing, so all work happens when Draw hands the
 * rectangle to DrawLayer, which sizes and aligns the area within the rectangle and stretches the
 * blank pixel texture over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI.Layers
{
    public class ColorLayer : RenderLayer
    {
        public ColorStyle Color { get; set; }

        public ColorLayer() { Color = HSL.Transparent; }
        public ColorLayer(IColor c) { Color = c.ToHSL(); }
        public ColorLayer(Color c) : this((ColorStyle)c) { }
        public ColorLayer(ColorStyle c) { Color = c; }

        public ColorLayer(ColorLayer c) : base(c) { Color = c.Color; }

        public override RenderLayer Copy() { return new ColorLayer(this); }

        public override void Update() { }

        public override void Paint() { }

        public override void Draw(Rectangle rect) { DrawLayer(rect); }
        public override void DrawLayer(Rectangle rect)
        {
            // A style with no color value draws nothing.
            if (Color.Value == null)
                return;

            Vector2 size = Color.Size.ToVector2(rect.Width, rect.Height);
            Vector2 offset = LayerDrawingHelp.GetAlignment(Color.Position, size, rect);

            Xel.Graphics.SpriteBatch.Draw(Xel.Graphics.BlankPixel,
                new Rectangle(rect.X + (int)offset.X, rect.Y + (int)offset.Y, (int)size.X, (int)size.Y),
                Color.Value.ToXNA());
        }
    }
}
