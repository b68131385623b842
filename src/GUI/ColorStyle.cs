/*
 * Bundles a colour with a position and a size, and lets HSL, RGB and XNA Color values convert to
 * it implicitly.
 */
using Microsoft.Xna.Framework;
namespace XEL.GUI
{
    public struct ColorStyle
    {
        public static readonly ColorStyle Default = new ColorStyle(RGB.Transparent);
        
        public Scalar2 Position;
        public Scalar2 Size;
        public IColor Value;

        public ColorStyle(IColor color, Scalar2 pos, Scalar2 size)
        {
            Value = color;
            Position = pos;
            Size = size;
        }
        /// <summary>
        /// A colour-only style gets Scalar._50 as its position and Scalar._100 as its size on both
        /// axes; all three implicit conversions below go through here.
        /// </summary>
        public ColorStyle(IColor color) : this(color, new Scalar2(Scalar._50), new Scalar2(Scalar._100))
        {
        }

        public override string ToString()
        {
            return Value.ToString() + " " + Position.ToString() + " " + Size.ToString();
        }

        public static implicit operator ColorStyle(HSL color)
        {
            return new ColorStyle(color);
        }
        public static implicit operator ColorStyle(RGB color)
        {
            return new ColorStyle(color);
        }
        /// <summary>
        /// An XNA Color is first turned into RGB with ToRGB, so it takes the same path as an RGB
        /// value.
        /// </summary>
        public static implicit operator ColorStyle(Color color)
        {
            return new ColorStyle(color.ToRGB());
        }
    }
}
