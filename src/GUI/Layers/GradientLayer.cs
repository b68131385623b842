/*
 * Paints a gradient, cached by its base layer, into a sized and aligned sub-rectangle of the
 * rectangle it is given. Setting Gradient marks the cache for repaint only when the value actually
 * changes. DrawLayer resolves the gradient's size against the target and aligns it by Position. It
 * then dispatches by Type to the radial, angle or linear Draw2D routine.
 */
using System;
using Microsoft.Xna.Framework;
using XEL.Graphics;

namespace XEL.GUI.Layers
{
    /// <summary>
    /// A cached layer that paints a gradient (linear, radial or angle, by its Type) inside the rectangle it is given.
    /// </summary>
    public class GradientLayer : CachedLayer
    {
        protected GradientStyle _grad;
        public GradientStyle Gradient
        {
            get { return _grad; }
            set
            { 
                // Skipping equal values keeps a reassignment of the same style from forcing a
                // needless repaint.
                if (!_grad.Equals(value))
                {
                    _grad = value;
                    Cache.NeedsPaint = true;
                }               
            }
        }

        public GradientLayer()
        {
            Gradient = GradientStyle.Default;
        }
        public GradientLayer(Gradient c)
        {
            Gradient = c;
        }
        public GradientLayer(GradientLayer c) : base(c)
        {
            Gradient = c.Gradient;
        }

        public override RenderLayer Copy()
        {
            return new GradientLayer(this);
        }

        public override void DrawLayer(Rectangle rect)
        {
            Vector2 size = Gradient.Size.ToVector2(rect.Width, rect.Height);
            
            //Gradient Colors will not draw to a 0 size Rectangle
            if ((int)size.X == 0 || (int)size.Y == 0)
                return;

            // Offset of the sized gradient within rect by its Position, added to rect's corner to
            // form the drawing rectangle.
            Vector2 align = LayerDrawingHelp.GetAlignment(Gradient.Position, size, rect);
            Rectangle r = new Rectangle(rect.X + (int)align.X, rect.Y + (int)align.Y, (int)size.X, (int)size.Y);

            // Angle is converted to radians and negated before reaching Draw2D, and linear drawing
            // is the fallback for any type other than radial or angle.
            if (Gradient.Type == XEL.Graphics.GradientType.Radial)
                XEL.Graphics.Draw2D.RadialGradient(Gradient.Value, r);
            else if (Gradient.Type == XEL.Graphics.GradientType.Angle)
                XEL.Graphics.Draw2D.AngleGradient(Gradient.Value, r, -MathExtensions.ToRadians(Gradient.Angle));
            else
                XEL.Graphics.Draw2D.LinearGradient(Gradient.Value, r, -MathExtensions.ToRadians(Gradient.Angle));
        }
    }
}
