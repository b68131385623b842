/*
 * A float RGBA colour implementing IColor. It converts to an XNA Color with the colour channels
 * premultiplied by alpha. Hue, saturation and lightness edits round-trip through HSL. Equality
 * compares the four channels exactly, against any IColor in its RGB form, and the hash combines
 * the same four channels.
 */
using System;
using Microsoft.Xna.Framework;

namespace XEL
{
    public struct RGB : IColor, IEquatable<IColor>
    {
        public float R { get; set; }
        public float G { get; set; }
        public float B { get; set; }
        public float A { get; set; }

        public RGB(RGB rgb) : this(rgb.R, rgb.G, rgb.B, rgb.A) { }
        public RGB(float r, float g, float b) : this(r, g, b, 1) { }
        public RGB(float r, float g, float b, float a) : this()
        {
            R = r;
            G = g;
            B = b;
            A = a;
        }

        public HSL ToHSL()
        {
            // HSL is built from the largest and smallest channels and their chroma. Alpha passes
            // through unchanged.
            float max = XELMath.Max(R, G, B);
            float min = XELMath.Min(R, G, B);
            float chr = ColorHelp.Chroma(min, max);

            return new HSL(
                ColorHelp.Hue(R, G, B, max, chr),
                ColorHelp.SaturationHSL(chr, ColorHelp.Lightness(R, G, B)),
                ColorHelp.Lightness(R, G, B),
                A);
        }
        public Color ToXNA()
        {
            // Premultiplied alpha: (1, 0.5, 0, 0.5) becomes (0.5, 0.25, 0, 0.5).
            return new Color(R * A, G * A, B * A, A);
        }

        public static implicit operator Color(RGB rgb)
        {
            return rgb.ToXNA();
        }
        public static implicit operator RGB(Color xna)
        {
            return ColorHelp.ToRGB(xna);
        }

        #region IColor Members

        /// <summary>
        /// Red
        /// </summary>
        public float Comp1 { get { return R; } set { R = value; } }
        /// <summary>
        /// Green
        /// </summary>
        public float Comp2 { get { return G; } set { G = value; } }
        /// <summary>
        /// Blue
        /// </summary>
        public float Comp3 { get { return B; } set { B = value; } }
        /// <summary>
        /// Alpha
        /// </summary>
        public float Comp4 { get { return A; } set { A = value; } }

        public float Hue { get { return ColorHelp.Hue(R, G, B); } }

        public RGB ToRGB() { return this; }

        public float Alpha { get { return A; } }
        public IColor Spin(float amt)
        {
            // Spin, Saturate and Lighten convert to HSL, edit there, and convert back to RGB.
            return ToHSL().Spin(amt).ToRGB();
        }
        public IColor Saturate(float amt)
        {
            return ToHSL().Saturate(amt).ToRGB();
        }
        public IColor Lighten(float amt)
        {
            return ToHSL().Lighten(amt).ToRGB();
        }
        public IColor Fade(float amt)
        {
            // Alpha is simply increased by amt. For example, A 0.8 faded by 0.5 gives 1.3.
            return new RGB(R, G, B, A + amt);
        }

        public Vector3 ToVector3()
        {
            return new Vector3(R, G, B);
        }
        public Vector4 ToVector4()
        {
            return new Vector4(R, G, B, A);
        }

        #endregion
        public static readonly RGB Transparent = new RGB(0, 0, 0, 0);

        #region Overrides

        public override string ToString()
        {
            // Alpha is left out of the text only when it is exactly 1.
            if (A == 1)
            { return string.Format("rgb({0}, {1}, {2})", R, G, B); }
            else
            { return string.Format("rgb({0}, {1}, {2}, {3})", R, G, B, A); }
        }

        #endregion

        #region Equality

        public static bool operator ==(RGB a, IColor b)
        {
            if (ReferenceEquals(a, null)) { return ReferenceEquals(b, null); }
            if (ReferenceEquals(b, null)) { return ReferenceEquals(a, null); }
            // Any IColor is first converted to RGB, so colours of other kinds compare by their RGB
            // form.
            var check = b.ToRGB();
            return (check.Comp1 == a.Comp1 && check.Comp2 == a.Comp2 && check.Comp3 == a.Comp3 && check.Comp4 == a.Comp4);
        }
        public static bool operator ==(RGB a, RGB b)
        {
            if (ReferenceEquals(a, null)) { return ReferenceEquals(b, null); }
            if (ReferenceEquals(b, null)) { return ReferenceEquals(a, null); }
            return (b.Comp1 == a.Comp1 && b.Comp2 == a.Comp2 && b.Comp3 == a.Comp3 && b.Comp4 == a.Comp4);
        }
        public static bool operator !=(RGB a, IColor b)
        { return !(a == b); }
        public static bool operator !=(RGB a, RGB b)
        { return !(a == b); }

        #endregion

        #region IEquatable<RGB>

        public bool Equals(RGB other)
        {
            if (ReferenceEquals(other, null)) { return false; }
            return (other.Comp1 == Comp1 && other.Comp2 == Comp2 && other.Comp3 == Comp3 && other.Comp4 == Comp4);
        }

        #endregion

        #region IEquatable<IColor>

        public bool Equals(IColor other)
        {
            if (ReferenceEquals(other, null)) { return false; }
            // A colour of another kind equals this one when its RGB form has the same four
            // channels exactly.
            return Equals(other.ToRGB());
        }

        #endregion

        #region System.Object Overrides
        
        public override bool Equals(Object other)
        {
            // Objects that are not IColor become null here and compare unequal.
            return Equals(other as IColor);
        }
        public override int GetHashCode()
        {
            unchecked // Overflow is fine, just wrap
            {
                // The 17 and 23 multipliers combine the same four channels that Equals compares,
                // and the unchecked block lets the arithmetic wrap on overflow.
                int hash = 17;
                hash = hash * 23 + Comp1.GetHashCode();
                hash = hash * 23 + Comp2.GetHashCode();
                hash = hash * 23 + Comp3.GetHashCode();
                hash = hash * 23 + Comp4.GetHashCode();
                return hash;
            }
        }

        #endregion
    }

}
