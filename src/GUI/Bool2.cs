/*
 * Pairs two booleans, one per axis. Equality compares both components, and a plain bool converts
 * into a pair that holds that value twice.
 */
using System;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
    public struct Bool2
    {
        public static readonly Bool2 False = new Bool2(false);
        public static readonly Bool2 True = new Bool2(true);
        public static readonly Bool2 TrueFalse = new Bool2(true, false);
        public static readonly Bool2 FalseTrue = new Bool2(false, true);

        public Bool2(bool x, bool y)
        {
            X = x;
            Y = y;
        }
        public Bool2(bool all) : this(all, all) { }
        public bool X;
        public bool Y;
        /// <summary>
        /// And is true only when both axes are set, and Or when at least one is. For TrueFalse
        /// these give false and true.
        /// </summary>
        public bool And { get { return X && Y; } }
        public bool Or { get { return X || Y; } }

        /// <summary>
        /// Lets a plain bool stand wherever a Bool2 is expected, so true becomes {X:True, Y:True},
        /// which equals Bool2.True.
        /// </summary>
        public static implicit operator Bool2(bool all) { return new Bool2(all); }
        public static bool operator !=(Bool2 first, Bool2 second) { return !(first == second); }
        public static bool operator ==(Bool2 first, Bool2 second) { return first.Equals(second); }
        public override bool Equals(object other)
        {
            if (!(other is Bool2)) return false;
            return Equals((Bool2)other);
        }
        public bool Equals(Bool2 other)
        {
            return X.Equals(other.X) && Y.Equals(other.Y);
        }
        public override int GetHashCode()
        {
            return X.GetHashCode() ^ Y.GetHashCode();
        }
        public override string ToString()
        {
            return String.Format("{{X:{0}, Y:{1}}}", X.ToString(), Y.ToString());
        }
    }
}
