/*
 * A render layer that draws a rectangular border as four solid strips. Each strip is the shared
 * one-pixel texture stretched by the SpriteBatch. The border is resolved against the bounds' width
 * and height before drawing. Update and Paint do nothing, and Copy duplicates the layer through
 * the copy constructor.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace XEL.GUI.Layers
{
    public class BoxLayer : RenderLayer
    {
        public Border Border { get; set; }

        public BoxLayer()
        {
            Border = Border.None;
        }
        public BoxLayer(Color c, int thick)
        {
            // Builds a border of the given thickness in the given colour, converted to RGB.
            Border = new Border(thick, c.ToRGB());
        }
        public BoxLayer(BoxLayer c) : base(c)
        {
            Border = c.Border;
        }
        public BoxLayer (Border border)
        {
            Border = border;
        }

        public override RenderLayer Copy()
        {
            return new BoxLayer(this);
        }

        public override void Update() { }
        public override void Paint() { }
        public override void Draw(Rectangle rect)
        {
            DrawLayer(rect);
        }

        /// <summary>
        /// An edge with no colour, as a border set one edge at a time leaves the others, draws
        /// nothing.
        /// </summary>
        static Color EdgeColor(BorderEdge edge)
        {
            return edge.Color == null ? Color.Transparent : edge.Color.ToXNA();
        }

        /// <summary>
        /// The top and bottom strips span the full width and the left and right strips span the
        /// full height, so the corners are drawn twice. With a semi-transparent colour the corners
        /// therefore show the overlap.
        /// </summary>
        public override void DrawLayer(Rectangle bounds)
        {
            // The edge widths come from the border resolved against this size and are cast to int
            // when building rectangles, so fractional widths are truncated.
            Border br = Border.ToOffset(bounds.Width, bounds.Height);
            // draw top
            Xel.Graphics.SpriteBatch.Draw(Xel.Graphics.BlankPixel, 
                new Rectangle(bounds.X, bounds.Y, bounds.Width, (int)br.Top.Width), 
                EdgeColor(br.Top));

            // bottom
            Xel.Graphics.SpriteBatch.Draw(Xel.Graphics.BlankPixel, 
                new Rectangle(bounds.X, (int)(bounds.Bottom - br.Bottom.Width), 
                    bounds.Width, (int)br.Bottom.Width), 
                EdgeColor(br.Bottom));

            // left
            Xel.Graphics.SpriteBatch.Draw(Xel.Graphics.BlankPixel,
                new Rectangle(bounds.X, bounds.Y, (int)br.Left.Width, bounds.Height), 
                EdgeColor(br.Left));

            // right
            Xel.Graphics.SpriteBatch.Draw(Xel.Graphics.BlankPixel,
                new Rectangle((int)(bounds.Right - br.Right.Width), bounds.Y, 
                    (int)br.Right.Width, bounds.Height), 
                EdgeColor(br.Right));
        }
    }
}
