/*
 * Four edge values, top, bottom, left and right, each a Scalar with Offset and Percent parts.
 * ToOffset and ToVector4(containerSize) resolve the percent parts against a container: top and
 * bottom against its height, left and right against its width. Implicit conversions build one from
 * a Rectangle, a single Scalar or a float. Equality compares all four edges.
 */
using System;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
    public struct Scalar4 : IScalarHostTwo
    {
        /// <summary>
        /// The default struct, with all four edges at default Scalar.
        /// </summary>
        public static readonly Scalar4 Zero = new Scalar4();

        public Scalar Top;
        public Scalar Bottom;
        public Scalar Left;
        public Scalar Right;

        /// <summary>
        /// Parameter order is top, bottom, left, right, not clockwise, matching the ToVector4
        /// component order.
        /// </summary>
        public Scalar4(Scalar t, Scalar b, Scalar l, Scalar r)
        {
            Top = t;
            Bottom = b;
            Left = l;
            Right = r;
        }
        /// <summary>
        /// The first value goes to both vertical edges and the second to both horizontal ones.
        /// </summary>
        public Scalar4(Scalar tb, Scalar lr)
        {
            Top = tb;
            Bottom = tb;
            Left = lr;
            Right = lr;
        }
        public Scalar4(Scalar all)
        {
            Top = all;
            Bottom = all;
            Left = all;
            Right = all;
        }

        public Vector4 ToVector4()
        {
            // Each edge goes through Scalar's implicit conversion to float, and no container size
            // is applied.
            return new Vector4(Top, Bottom, Left, Right);
        }
        public Vector4 ToVector4(Vector2 containerSize)
        {
            // Percent is a fraction of the container. Example: Top with offset 10 and percent 0.5
            // in a 200x100 container gives 10 + 0.5 * 100 = 60.
            return new Vector4(Top.Offset + Top.Percent * containerSize.Y, Bottom.Offset + Bottom.Percent * containerSize.Y, Left.Offset + Left.Percent * containerSize.X, Right.Offset + Right.Percent * containerSize.X);
        }
        public Scalar4 ToOffset(Vector2 containerSize)
        {
            return ToOffset(containerSize.X, containerSize.Y);
        }
        public Scalar4 ToOffset(float containerWidth, float containerHeight)
        {
            // The resolved floats go back through Scalar's implicit conversion from float, so the
            // result holds plain offsets.
            return new Scalar4(Top.Offset + Top.Percent * containerHeight, Bottom.Offset + Bottom.Percent * containerHeight, Left.Offset + Left.Percent * containerWidth, Right.Offset + Right.Percent * containerWidth);
        }

        public IScalarHostTwo ToOffsetI(float containerAxisX, float containerAxisY)
        {
            // Axis X is taken as the container width and axis Y as its height, as in ToOffset.
            return ToOffset(containerAxisX, containerAxisY);
        }

        public static implicit operator Vector4(Scalar4 pureOffsetRect)
        {
            return pureOffsetRect.ToVector4();
        }
        public static implicit operator Scalar4(Rectangle rect)
        {
            // Each edge takes the rectangle's edge position.
            return new Scalar4(rect.Top, rect.Bottom, rect.Left, rect.Right);
        }
        public static implicit operator Scalar4(Scalar s)
        {
            return new Scalar4(s, s, s, s);
        }
        public static implicit operator Scalar4(float s)
        {
            return new Scalar4(s, s, s, s);
        }
        public static Scalar4 operator -(Scalar4 negate)
        {
            // Each edge is negated with Scalar's unary minus.
            return new Scalar4(-negate.Top, -negate.Bottom, -negate.Left, -negate.Right);
        }
        public static bool operator !=(Scalar4 first, Scalar4 second)
        {
            return !(first == second);
        }
        public static bool operator ==(Scalar4 first, Scalar4 second)
        {
            return first.Equals(second);
        }

        public override bool Equals(object other)
        {
            if (!(other is Scalar4)) return false;
            return Equals((Scalar4)other);
        }
        public bool Equals(Scalar4 other)
        {
            return Top == other.Top && Bottom == other.Bottom && Left == other.Left && Right == other.Right;
        }
        public override int GetHashCode()
        {
            // XOR ignores edge order, so values swapped between Top and Bottom hash the same, and
            // four identical edges hash to 0; equal values still always hash equal.
            return Top.GetHashCode() ^ Bottom.GetHashCode() ^ Left.GetHashCode() ^ Right.GetHashCode();
        }

        public override string ToString()
        {
            return string.Format("{{Top:{0}, Bottom:{1}, Left:{2}, Right:{3}}}", Top.ToString(), Bottom.ToString(), Left.ToString(), Right.ToString());
        }
    }
}
