/*
 * Groups colour, image and gradient settings into one fill. Each single-part constructor fills the
 * other two parts with their Default values. The implicit conversions from colours and gradients
 * build a fill with only that part set.
 */
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI
{
    public struct FillStyle
    {
        public ColorStyle Color;
        public ImageStyle Image;
        public GradientStyle Gradient;

        public FillStyle(ColorStyle color, GradientStyle gradient, ImageStyle img)
        {
            Color = color;
            Gradient = gradient;
            Image = img;
        }
        public FillStyle(ColorStyle color) : this(color, GradientStyle.Default, ImageStyle.Default)
        {
        }
        /// <summary>
        /// An image-only fill gets ColorStyle.Default, whose colour is RGB.Transparent.
        /// </summary>
        public FillStyle(ImageStyle img) : this(ColorStyle.Default, GradientStyle.Default, img)
        {
        }
        public FillStyle(GradientStyle gradient) : this(ColorStyle.Default, gradient, ImageStyle.Default)
        {
        }
        
        public static implicit operator FillStyle(HSL color)
        {
            return new FillStyle(color);
        }
        public static implicit operator FillStyle(RGB color)
        {
            return new FillStyle(color);
        }
        public static implicit operator FillStyle(Microsoft.Xna.Framework.Color color)
        {
            return new FillStyle(color.ToRGB());
        }
        /// <summary>
        /// Of the three single-part constructors, only GradientStyle has an implicit conversion
        /// from Gradient, so this picks the gradient overload. That gives a Linear gradient at
        /// angle 0.
        /// </summary>
        public static implicit operator FillStyle(XEL.Graphics.Gradient grad)
        {
            return new FillStyle(grad);
        }
    }
}
