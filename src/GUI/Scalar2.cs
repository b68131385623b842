/*
 * Pairs two Scalar values, one per axis, each holding a percentage of a container size plus a
 * fixed offset, and resolves them against a concrete width and height. Arithmetic, comparison,
 * interpolation and parsing all work axis by axis, so X never affects Y. Implicit conversions let
 * a Scalar, Vector2 or float stand wherever a Scalar2 is expected.
 */
using System;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
    public struct Scalar2 : IScalarHostTwo
    {
        public Scalar X;
        public Scalar Y;

        /// <summary>
        /// Copies one Scalar into both axes, and the implicit conversion from Scalar uses this
        /// constructor.
        /// </summary>
        public Scalar2(Scalar both)
        {
            X = both;
            Y = both;
        }

        public Scalar2(Scalar x, Scalar y)
        {
            X = x;
            Y = y;
        }

        public static Scalar2 Lerp(Scalar2 s1, Scalar2 s2, float amount)
        {
            // Each axis passes through MathHelper.Lerp, which works on floats, so the Scalars are
            // converted to float on the way in and the results are cast back.
            return new Scalar2(
                (Single)MathHelper.Lerp(s1.X, s2.X, amount),
                (Single)MathHelper.Lerp(s1.Y, s2.Y, amount));
        }
        public static Scalar2 SmoothStep(Scalar2 s1, Scalar2 s2, float amount)
        {
            return new Scalar2(
                (Single)MathHelper.SmoothStep(s1.X, s2.X, amount),
                (Single)MathHelper.SmoothStep(s1.Y, s2.Y, amount));
        }

        public static Scalar2 Pct(Vector2 pct) { return Pct(pct.X, pct.Y); }
        /// <summary>
        /// Uses one percentage for both axes.
        /// </summary>
        public static Scalar2 Pct(float pct) { return Pct(pct, pct); }
        public static Scalar2 Pct(float pctX, float pctY)
        {
            return new Scalar2(
                Scalar.Pct(pctX),
                Scalar.Pct(pctY));
        }

        public Vector2 ToVector2(Vector2 containerSize) { return ToVector2(containerSize.X, containerSize.Y); }
        /// <summary>
        /// The plain offsets, with the percentages left out.
        /// </summary>
        public Vector2 ToVector2() { return new Vector2(X.Offset, Y.Offset); }
        /// <summary>
        /// The percentage is multiplied by the container extent and the offset is added: an X with
        /// Percent 0.5 and Offset 10 in a 200-wide container gives 0.5 * 200 + 10 = 110.
        /// </summary>
        public Vector2 ToVector2(float containerWidth, float containerHeight)
        {
            return new Vector2(
                X.Percent * containerWidth + X.Offset,
                Y.Percent * containerHeight + Y.Offset
            );
        }


        public Scalar2 ToOffset(Vector2 containerSize) { return ToOffset(containerSize.X, containerSize.Y); }
        public Scalar2 ToOffset(Scalar2 containerSize) { return ToOffset(containerSize.X, containerSize.Y); }
        /// <summary>
        /// Same arithmetic as ToVector2, but each axis is wrapped back into a Scalar so the result
        /// can feed further Scalar2 arithmetic.
        /// </summary>
        public Scalar2 ToOffset(float containerWidth, float containerHeight)
        {
            return new Scalar2(
                (X.Percent * containerWidth + X.Offset),
                (Y.Percent * containerHeight + Y.Offset)
            );
        }

        public Scalar2 ToOffset()
        {
            return new Scalar2(
                X.Offset,
                Y.Offset
            );
        }

        /// <summary>
        /// Exposes ToOffset through the IScalarHostTwo interface, so callers holding only the
        /// interface still get a resolved value.
        /// </summary>
        public IScalarHostTwo ToOffsetI(float containerAxisX, float containerAxisY)
        {
            return ToOffset(containerAxisX, containerAxisY);
        }

        public static implicit operator Scalar2(Scalar both)
        {
            return new Scalar2(both);
        }

        public static implicit operator Scalar2(Vector2 pureOffset)
        {
            return new Scalar2(pureOffset.X, pureOffset.Y);
        }

        public static implicit operator Scalar2(float pureOffset)
        {
            return new Scalar2(pureOffset, pureOffset);
        }

        public static Scalar2 operator +(Scalar2 vector, Scalar2 summand)
        {
            return new Scalar2(vector.X + summand.X, vector.Y + summand.Y);
        }

        public static Scalar2 operator -(Scalar2 vector, Scalar2 subtrahend)
        {
            return new Scalar2(vector.X - subtrahend.X, vector.Y - subtrahend.Y);
        }

        /// <summary>
        /// Division and both multiplications act per axis through Scalar's own operators, so a
        /// Scalar2 factor scales X by its X and Y by its Y.
        /// </summary>
        public static Scalar2 operator /(Scalar2 vector, Scalar2 divisor)
        {
            return new Scalar2(vector.X / divisor.X, vector.Y / divisor.Y);
        }

        public static Scalar2 operator *(Scalar2 vector, Scalar2 factor)
        {
            return new Scalar2(vector.X * factor.X, vector.Y * factor.Y);
        }

        public static Scalar2 operator *(Scalar factor, Scalar2 vector)
        {
            return new Scalar2(factor * vector.X, factor * vector.Y);
        }

        public static Scalar2 operator *(Scalar2 vector, Scalar factor)
        {
            return new Scalar2(vector.X * factor, vector.Y * factor);
        }

        public static bool operator !=(Scalar2 first, Scalar2 second)
        {
            return !(first == second);
        }

        /// <summary>
        /// Equality compares both axes with Scalar's ==, and != is defined as its negation, so the
        /// two operators never disagree.
        /// </summary>
        public static bool operator ==(Scalar2 first, Scalar2 second)
        {
            return first.Equals(second);
        }

        public override bool Equals(Object other)
        {
            if (!(other is Scalar2)) return false;
            return Equals((Scalar2)other);
        }

        public bool Equals(Scalar2 other)
        {
            return X == other.X && Y == other.Y;
        }

        /// <summary>
        /// XOR of the axis hashes keeps equal values hashing alike, while swapped axes such as (a,
        /// b) and (b, a) collide.
        /// </summary>
        public override Int32 GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }

        public override string ToString()
        {
            return String.Format("{0} {1}", X.ToString(), Y.ToString());
        }

        /// <summary>
        /// Splits on spaces and commas; one token gives both axes, more tokens use the first two,
        /// and no tokens yields Zero. Empty tokens from doubled separators, as in "1, 2", are
        /// dropped.
        /// </summary>
        public static Scalar2 Parse(string str)
        {
            // Calling Trim on a null string throws NullReferenceException before any splitting.
            var split = str.Trim().Split(new char[] { ' ', ',' }, StringSplitOptions.RemoveEmptyEntries);

            if (split.Length == 1) // Radial scalar
            {
                return new Scalar2(Scalar.Parse(split[0]));
            }

            if (split.Length >= 2)
            {
                return new Scalar2(Scalar.Parse(split[0].Trim()), Scalar.Parse(split[1].Trim()));
            }

            return Scalar2.Zero;
        }

        /// <summary>
        /// This is the default struct, with both axes set to a default Scalar.
        /// </summary>
        public static readonly Scalar2 Zero = new Scalar2();
    }
}
