/*
 * Extension helpers for XNA math types and the GUI's ScalarRectangle: normalisation that tolerates
 * a zero vector, rectangle overlap that yields null when there is none, and conversions among
 * quaternions, matrices, axis-angle vectors and Euler angles. Euler vectors put pitch in X, yaw in
 * Y and roll in Z, which is how ToQuaternion reads them and how QuaternionToEuler_new writes them.
 * An axis-angle value travels as one vector whose length is the angle in degrees, built by
 * ToAxisAngleDegrees and read back by FromAxisAngleDegrees. The methods keep no state.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XEL.GUI;

namespace XEL
{
    public static class MathExtensions
    {
        /// <summary>
        /// Returns the unit vector and puts the original length in length; a zero vector comes back
        /// unchanged with length 0. Example: (3,4,0) gives a squared length of 25, an inverse of
        /// 0.2, length 5 and the vector (0.6,0.8,0).
        /// </summary>
        public static Vector3 NormalizeSafelyAndLength(this Vector3 v, out float length)
        {
            if (v.X == 0.0f && v.Y == 0.0f && v.Z == 0.0f)
            {
                length = 0.0f;
                return v;
            }

            length = v.X * v.X + v.Y * v.Y + v.Z * v.Z;
            // Components so small that their squares underflow make this sum 0 for a non-zero
            // vector; the vector is then returned as it was, with length 0.
            if (length != 0.0f)
            {
                float inverseLength = 1f / (float)Math.Sqrt(length);
                // Squared length times one over its root leaves the plain length without a second
                // square root.
                length *= inverseLength;
                v.X *= inverseLength;
                v.Y *= inverseLength;
                v.Z *= inverseLength;
            }
            return v;
        }
        /// <summary>
        /// Same steps as NormalizeSafelyAndLength without reporting the length; a zero vector is
        /// returned as it is rather than the NaN components that 0 times an infinite inverse would
        /// give.
        /// </summary>
        public static Vector3 NormalizeSafely(this Vector3 v)
        {
            if (v.X == 0.0f && v.Y == 0.0f && v.Z == 0.0f)
                return v;

            float length = v.X * v.X + v.Y * v.Y + v.Z * v.Z;
            if (length != 0.0f)
            {
                float inverseLength = 1f / (float)Math.Sqrt(length);
                length *= inverseLength;
                v.X *= inverseLength;
                v.Y *= inverseLength;
                v.Z *= inverseLength;
            }
            return v;
        }
        /// <summary>
        /// Overlap of two rectangles, or null when they share no area; edges that only touch fail
        /// the strict checks. Example: (0,0,10,10) and (5,5,10,10) give left 5, right 10, top 5,
        /// bottom 10, so (5,5,5,5).
        /// </summary>
        public static Rectangle? Intersect(this Rectangle r1, Rectangle r2)
        {
            int left = Math.Max(r1.X, r2.X);
            int right1 = r1.X + r1.Width;
            int right2 = r2.X + r2.Width;
            int right = Math.Min(right1, right2);
            if (right > left)
            {
                int top = Math.Max(r1.Y, r2.Y);
                int bottom1 = r1.Y + r1.Height;
                int bottom2 = r2.Y + r2.Height;
                int bottom = Math.Min(bottom1, bottom2);
                if (bottom > top)
                {
                    return new Rectangle(left, top, right - left, bottom - top);
                }
            }
            return null;
        }
        /// <summary>
        /// Same test for ScalarRectangle; right and bottom come from the Offset parts alone, so
        /// Percent parts do not enter them, while left and top go through the Scalar's explicit int
        /// conversion.
        /// </summary>
        public static ScalarRectangle? Intersect(this ScalarRectangle r1, ScalarRectangle r2)
        {
            float left = Math.Max((int)r1.X, (int)r2.X);
            float right1 = r1.X.Offset + r1.Width.Offset;
            float right2 = r2.X.Offset + r2.Width.Offset;
            float right = Math.Min(right1, right2);
            if (right > left)
            {
                float top = Math.Max((int)r1.Y, (int)r2.Y);
                float bottom1 = r1.Y.Offset + r1.Height.Offset;
                float bottom2 = r2.Y.Offset + r2.Height.Offset;
                float bottom = Math.Min(bottom1, bottom2);
                if (bottom > top)
                {
                    return new ScalarRectangle(left, top, right - left, bottom - top);
                }
            }
            return null;
        }
        public static Vector2 Size(this Rectangle r)
        {
            return new Vector2(r.Width, r.Height);
        }
        public static Vector2 Location(this Rectangle r)
        {
            return new Vector2(r.X, r.Y);
        }
        /// <summary>
        /// Direction in radians from the +X axis toward +Y, in -π..π; (0,1) gives π/2.
        /// </summary>
        public static float Angle(this Vector2 vec)
        {
            return (float)Math.Atan2(vec.Y, vec.X);
        }
        public static BoundingSphere Merge(this BoundingSphere sphere1, BoundingSphere sphere2)
        {
            BoundingSphere result;
            BoundingSphere.CreateMerged(ref sphere1, ref sphere2, out result);
            return result;
        }


        /// <summary>
        /// Maps a 0..255 byte onto 0..1, so 255 gives 1 and 128 about 0.502.
        /// </summary>
        public static float ToFloat(this byte num)
        {
            return ((float)num) / 255;
        }

        public static Matrix ToMatrix(this Quaternion rotation)
        {
            return Matrix.CreateFromQuaternion(rotation);
        }
        public static Quaternion ToQuaternion(this Matrix rotation)
        {
            return Quaternion.CreateFromRotationMatrix(rotation);
        }
        /// <summary>
        /// Reads the vector as radians with pitch in X, yaw in Y and roll in Z, reordered for
        /// CreateFromYawPitchRoll.
        /// </summary>
        public static Quaternion ToQuaternion(this Vector3 rotation)
        {
            return Quaternion.CreateFromYawPitchRoll(rotation.Y, rotation.X, rotation.Z);
        }
        public static Quaternion ToQuaternionFromDegrees(this Vector3 rotation)
        {
            return Quaternion.CreateFromYawPitchRoll(
                ToRadians(rotation.Y), ToRadians(rotation.X), ToRadians(rotation.Z));
        }
        public static Vector3 ToDegrees(this Vector3 rotation)
        {
            return new Vector3(
                MathHelper.ToDegrees(rotation.Y), MathHelper.ToDegrees(rotation.X), MathHelper.ToDegrees(rotation.Z));
        }
        public static Vector3 ToRadians(this Vector3 rotation)
        {
            return new Vector3(
                MathHelper.ToRadians(rotation.Y), MathHelper.ToRadians(rotation.X), MathHelper.ToRadians(rotation.Z));
        }
        public static float ToRadians(this float angle)
        {
            return MathHelper.ToRadians(angle);
        }
        public static float ToDegrees(this float angle)
        {
            return MathHelper.ToDegrees(angle);
        }
        /// <summary>
        /// Brute-force inverse of ToQuaternionFromDegrees: tries every whole-degree triple 0..359
        /// per axis, 46,656,000 quaternions, and keeps the one with the smallest squared component
        /// difference. The result is in whole degrees, and the strict comparison keeps the first
        /// triple found on a tie.
        /// </summary>
        public static Vector3 ToVector3Intensive(this Quaternion q1)
        {
            Vector3 rvector = Vector3.Zero;
            float rmin = float.MaxValue;

            for (int x = 0; x < 360; x++)
            {
                for (int y = 0; y < 360; y++)
                {
                    for (int z = 0; z < 360; z++)
                    {
                        Quaternion q2 = (new Vector3(x, y, z).ToQuaternionFromDegrees());

                        float difX = q1.X - q2.X;
                        float difY = q1.Y - q2.Y;
                        float difZ = q1.Z - q2.Z;
                        float difW = q1.W - q2.W;

                        float diff = difX * difX + difW * difW + difY * difY + difZ * difZ;

                        if (diff < rmin)
                        {
                            rvector = new Vector3(x, y, z);
                            rmin = diff;
                        }
                    }
                }
            }
            return rvector;
        }

        public static Vector3 ToVector3(this Quaternion rotation)
        {
            return QuaternionToEuler_new(rotation);
        }
        public static Vector2 ToVector2(this Vector3 vector)
        {
            return new Vector2(vector.X, vector.Y);
        }
        public static Vector3 ToVector3(this Vector2 vector, float Z)
        {
            return new Vector3(vector, Z);
        }
        public static Vector3 ToVector3(this Vector2 vector)
        {
            return new Vector3(vector, 0);
        }

        // returns the rotation axis scaled by the angle in degrees
        public static Vector3 ToAxisAngleDegrees(this Quaternion q)
        {
            Vector3 axis;
            float angle;
            ToAxisAngle(q, out axis, out angle);
            return axis * ToDegrees(angle);
        }
        /// <summary>
        /// Reverse of ToAxisAngleDegrees: direction is the axis, length the angle in degrees.
        /// Example: (0,90,0) becomes a 90° turn about +Y; a zero vector gives axis and angle 0,
        /// which CreateFromAxisAngle turns into the identity.
        /// </summary>
        public static Quaternion FromAxisAngleDegrees(Vector3 deg)
        {
            float w;
            deg = NormalizeSafelyAndLength(deg, out w);
            return Quaternion.CreateFromAxisAngle(deg, ToRadians(w));
        }
        /// <summary>
        /// W is the cosine of half the angle, so acos gives the half angle and its sine scales X, Y
        /// and Z back to a unit axis. Example: (0, 0.7071, 0, 0.7071) gives half angle π/4, scale
        /// 1.414, axis (0,1,0) and angle π/2.
        /// </summary>
        public static void ToAxisAngle(this Quaternion q, out Vector3 axis, out float angle)
        {
            // W is held to -1..1, as rounding can take a unit quaternion's W just past 1.
            angle = (float)Math.Acos(MathHelper.Clamp(q.W, -1, 1));
            float div = (float)Math.Sin(angle);
            float mul = 0;
            // A sine of exactly 0 comes from W = 1, a zero turn; the multiplier stays 0 and the
            // axis comes out zero instead of dividing by zero.
            if (div != 0)
                mul = 1 / div;

            angle *= 2;
            axis = new Vector3(q.X, q.Y, q.Z) * mul;
        }
        /// <summary>
        /// Pitch X lands in -π/2..π/2, yaw Y and roll Z in -π..π; Q1 and Q2 hold the quaternion's Y
        /// and X so that yaw is taken about Y. Example: a 90° turn about Y (W = Y = 0.7071) gives Y
        /// = atan2(1, 0) = π/2 and X = Z = 0.
        /// </summary>
        public static Vector3 QuaternionToEuler_new(Quaternion q)
        {
            double Q0 = q.W;
            double Q1 = q.Y;
            double Q2 = q.X;
            double Q3 = q.Z;


            // Math.Asin yields NaN when its argument leaves -1..1, as it can for a quaternion not
            // of unit length.
            return new Vector3()
            {
                Y = (float)Math.Atan2(2 * (Q0 * Q1 + Q2 * Q3), 1 - 2 * (Math.Pow(Q1, 2) + Math.Pow(Q2, 2))),
                X = (float)Math.Asin(2 * (Q0 * Q2 - Q3 * Q1)),
                Z = (float)Math.Atan2(2 * (Q0 * Q3 + Q1 * Q2), 1 - 2 * (Math.Pow(Q2, 2) + Math.Pow(Q3, 2))),
            };
        }
        public static Vector3 QuaternionToEuler_old(Quaternion rotation)
        {
            Vector3 forward = Vector3.Transform(Vector3.Forward, rotation);
            Vector3 up = Vector3.Transform(Vector3.Up, rotation);

            // Forward is unit length, so AngleTo from the origin reads its pitch and yaw directly.
            Vector3 angle = AngleTo(new Vector3(), forward);

            // X is the pitch and Y the yaw: straight up or down locks the gimbal, else the yaw and
            // then the pitch are undone to read the roll.
            if (angle.X == MathHelper.PiOver2)
            {
                // Reached only when asin returned exactly +π/2; yaw is then read from where up
                // points and roll is 0.
                angle.Y = ArcTanAngle(up.Z, up.X);
                angle.Z = 0;
            }
            else if (angle.X == -MathHelper.PiOver2)
            {
                angle.Y = ArcTanAngle(-up.Z, -up.X);
                angle.Z = 0;
            }
            else
            {
                up = Vector3.Transform(up, Matrix.CreateRotationY(-angle.Y));
                up = Vector3.Transform(up, Matrix.CreateRotationX(-angle.X));
                // An up with no roll ends at (0,1,0) and gives ArcTanAngle(1, 0) = 0.
                angle.Z = ArcTanAngle(up.Y, -up.X);
            }
            return angle;
        }

        /// <summary>
        /// Whole-plane arctangent of Y over X. At X == 0 the result is +90° for a positive Y, -90°
        /// for a negative one and 0 for Y == 0.
        /// </summary>
        private static float ArcTanAngle(float X, float Y)
        {
            // Atan(Y / X) cannot be used at X = 0, so the sign of Y picks the result.
            if (X == 0)
                if (Y > 0)
                    return MathHelper.PiOver2;
                else
                    return Y < 0 ? -MathHelper.PiOver2 : 0;

            if (X > 0)
            {
                return (float)Math.Atan(Y / X);
            }

            // For X < 0 the plain arctangent points into the opposite half-plane, so π is added or
            // taken off. Example: X = -1, Y = 1 gives -π/4 + π = 3π/4; Y = 0 takes the else branch
            // and gives -π.
            if (X < 0)
            {
                if (Y > 0)
                    return (float)Math.Atan(Y / X) + MathHelper.Pi;
                else
                    return (float)Math.Atan(Y / X) - MathHelper.Pi;
            }

            // Reached only when X is NaN, as every comparison above is then false.
            return 0;
        }

        /// <summary>
        /// Creates an angle that would face the specified target from a given location.
        /// </summary>
        private static Vector3 AngleTo(Vector3 from, Vector3 location)
        {
            // Pitch is the arcsine of the direction's Y; yaw uses -Z and -X so that facing
            // (0,0,-1) gives ArcTanAngle(1, 0) = 0.
            Vector3 angle = new Vector3();
            Vector3 v3 = Vector3.Normalize(location - from);
            angle.X = (float)Math.Asin(v3.Y);
            angle.Y = ArcTanAngle(-v3.Z, -v3.X);
            return angle;
        }
    }
}
