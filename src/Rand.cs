/*
 * Produces random ints, floats, doubles, vectors, colours, time spans, angles and points on or
 * inside simple shapes, all drawn from one shared System.Random. Int, Float and Double wrap that
 * generator directly. Every other method is built from them, usually by scaling a draw in [0, 1)
 * or interpolating between a min and a max. Since each call advances the same generator, the
 * values a caller gets depend on how many draws other code made before it. Shape helpers centre
 * their results on the origin.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace XEL
{
	public static class Rand
	{
		#region Fields
		/// <summary>
		/// The single generator behind every method here, created once without a seed argument.
		/// </summary>
		private static Random rand = new Random();
		/// <summary>
		/// One full turn, 2π radians. The Angle methods multiply turn counts by this to get
		/// radians.
		/// </summary>
		private const float FullRotation = MathHelper.TwoPi;
		#endregion
 
		#region Arrays
		/// <summary>
		/// Creates a random number from 0 to max (not including max)
		/// </summary>
		/// <param name="max">the maximum number</param>
		/// <returns>a new integer from 0 to max</returns>
		public static int Int(int max)
		{
			// Random.Next(max) returns a value from 0 to max - 1. A max of 0 returns 0, and a
			// negative max throws ArgumentOutOfRangeException.
			return rand.Next(max);
		}
		/// <summary>
		/// For an empty collection or array, Int(0) returns 0, which is not a valid index there.
		/// </summary>
		public static int Index(ICollection array) { return Int(array.Count); }
		public static int Index(Array array) { return Int(array.Length); }
		/// <summary>
		/// ElementAtOrDefault means an empty collection yields default(T) instead of throwing,
		/// since the drawn index 0 is out of range.
		/// </summary>
		public static T Item<T>(this ICollection<T> collection) { return collection.ElementAtOrDefault(Int(collection.Count)); }
		public static T Item<T>(this IList<T> collection) { return collection.ElementAtOrDefault(Int(collection.Count)); }
		#endregion

		#region Numbers
		/// <summary>
		/// Creates a random number from min to max (not including max)
		/// </summary>
		/// <param name="min">the minimum  number</param>
		/// <param name="max">the maximum number</param>
		/// <returns>a new integer from min to max</returns>
		public static int Int(int min, int max)
		{
			// The min is inclusive and the max exclusive. Equal bounds return min, and min greater
			// than max throws ArgumentOutOfRangeException.
			return rand.Next(min, max);
		}
		/// <summary>
		/// Creates a random number from 0 to 1
		/// </summary>
		/// <returns></returns>
		public static float Float()
		{
			// NextDouble lies in [0, 1). The cast to float can round a draw just below 1 up to 1.
			return (float)rand.NextDouble();
		}
		public static float Float(float max)
		{
			// Scales the unit draw, so a max of 10 gives [0, 10). A negative max gives values
			// between max and 0.
			return Float() * max;
		}
		public static float Float(float min, float max)
		{
			// Interpolates in double and then casts, so the float result follows Double(min, max).
			return (float)Double(min, max);
		}
		public static double Double()
		{
			return rand.NextDouble();
		}
		public static double Double(double max)
		{
			return Double() * max;
		}
		public static double Double(double min, double max)
		{
			// Computes min + r·(max − min). For min 2, max 6 and r 0.25, this gives 2 + 0.25·4 =
			// 3. A min above max does not throw; the result still lies between the two bounds.
			return min + (rand.NextDouble() * (max - min));
		}
		#endregion

		#region Vectors
		/// <summary>
		/// Both components come from [0, 1) before normalising, so the direction stays in the
		/// positive quadrant. If both draws are 0, normalising gives NaN components.
		/// </summary>
		public static Vector2 Float2() { return Vector2.Normalize(new Vector2(Float(), Float())); }
		/// <summary>
		/// Each component is drawn separately from [0, max), so the result is not normalised.
		/// </summary>
		public static Vector2 Float2(float max) { return new Vector2(Float(max), Float(max)); }
		public static Vector2 Float2(float xmax, float ymax) { return new Vector2(Float(xmax), Float(ymax)); }
		public static Vector2 Float2(float xmin, float xmax, float ymin, float ymax) { return new Vector2(Float(xmin, xmax), Float(ymin, ymax)); }
		/// <summary>
		/// Interpolates each axis between the matching components of min and max.
		/// </summary>
		public static Vector2 Float2(Vector2 min, Vector2 max) { return new Vector2(Float(min.X, max.X), Float(min.Y, max.Y)); }

		/// <summary>
		/// Drawing each component from [-1, 1) and then normalising lets the direction point
		/// anywhere. Because the samples come from a cube, directions towards the cube's corners
		/// come up more often.
		/// </summary>
		public static Vector3 Float3Normal() { return Vector3.Normalize(Float3(-1, 1)); }
		/// <summary>
		/// Unlike Float3Normal, all three components start in [0, 1), so the unit vector stays in
		/// the positive octant.
		/// </summary>
		public static Vector3 Float3() { return Vector3.Normalize(new Vector3(Float(), Float(), Float())); }
		public static Vector3 Float3(float max) { return new Vector3(Float(max), Float(max), Float(max)); }
		public static Vector3 Float3(float xmax, float ymax, float zmax) { return new Vector3(Float(xmax), Float(ymax), Float(zmax)); }
		public static Vector3 Float3(float xmin, float xmax, float ymin, float ymax, float zmin, float zmax) { return new Vector3(Float(xmin, xmax), Float(ymin, ymax), Float(zmin, zmax)); }
		public static Vector3 Float3(float min, float max) { return new Vector3(Float(min, max), Float(min, max), Float(min, max)); }
		/// <summary>
		/// Draws each axis from zero up to the matching component of max.
		/// </summary>
		public static Vector3 Float3(Vector3 max) { return Float3(Vector3.Zero, max); }
		public static Vector3 Float3(Vector3 min, Vector3 max) { return new Vector3(Float(min.X, max.X), Float(min.Y, max.Y), Float(min.Z, max.Z)); }
		#endregion

		#region Basic
		/// <summary>
		/// Returns 1 or -1 with equal chance, based on Bool.
		/// </summary>
		public static int Sign() { return Bool() ? 1 : -1; }
		/// <summary>
		/// Next(0, 2) yields 0 or 1, so true and false are equally likely.
		/// </summary>
		public static bool Bool() { return rand.Next(0, 2) == 1; }
		#endregion

		#region Color
		/// <summary>
		/// Floats go through Color's float constructor, which expects 0 to 1, so each channel is
		/// spread over 0 to 255.
		/// </summary>
		public static Color ColorWithAlpha() { return new Color(Float(), Float(), Float(), Float()); }
		/// <summary>
		/// Alpha is not drawn here. The three-float Color constructor leaves it fully opaque,
		/// unlike ColorWithAlpha.
		/// </summary>
		public static Color Color() { return new Color(Float(), Float(), Float()); }
		public static Color Color(Color c1, Color c2)
		{
			// Each channel is drawn between the smaller and larger byte of the two colours and
			// then truncated. With R values 100 and 200, R falls in [100, 199]. Equal channels
			// return that value exactly.
			int R = (int)Float(Math.Min(c1.R, c2.R), Math.Max(c1.R, c2.R));
			int G = (int)Float(Math.Min(c1.G, c2.G), Math.Max(c1.G, c2.G));
			int B = (int)Float(Math.Min(c1.B, c2.B), Math.Max(c1.B, c2.B));
			int A = (int)Float(Math.Min(c1.A, c2.A), Math.Max(c1.A, c2.A));
			return new Color(R, G, B, A);
		}
		#endregion

		#region Time
		public static TimeSpan TimeSpan(TimeSpan max)
		{
			// Scales the tick count by a draw in [0, 1). For a max of 10 seconds (100,000,000
			// ticks), a draw of 0.5 gives 50,000,000 ticks, or 5 seconds. Float precision limits
			// how finely large spans are split.
			long newTicks = (long)(max.Ticks * Float());
			return new TimeSpan(newTicks);
		}
		public static TimeSpan TimeSpan(TimeSpan min, TimeSpan max)
		{
			// If min exceeds max the difference is negative, and the result still falls between
			// the two spans.
			long diffTicks = max.Ticks - min.Ticks;
			return new TimeSpan((long)(Float() * diffTicks) + min.Ticks);
		}
		#endregion

		#region Angles
		/// <summary>
		/// Returns radians in [0, 2π).
		/// </summary>
		public static float Angle() { return Float(FullRotation); }
		/// <summary>
		/// The argument counts full turns, not radians. A value of 2 gives [0, 4π).
		/// </summary>
		public static float Angle(float maxNumberOfFullRotations) { return Float(FullRotation * maxNumberOfFullRotations); }
		/// <summary>
		/// Both bounds are in turns. For example, 0.25 and 0.5 give [π/2, π).
		/// </summary>
		public static float Angle(float minNumberOfFullRotations, float maxNumberOfFullRotations) { return Float(FullRotation * minNumberOfFullRotations, FullRotation * maxNumberOfFullRotations); }
		/// <summary>
		/// Each component is drawn separately from [0, 2π) and is not normalised, because
		/// Float3(float) only scales.
		/// </summary>
		public static Vector3 Angle3() { return Float3(FullRotation); }
		/// <summary>
		/// The same turn range is used on all three axes, with each axis drawn independently.
		/// </summary>
		public static Vector3 Angle3(float min, float max) { return new Vector3(Angle(min, max), Angle(min, max), Angle(min, max)); }
		public static Vector3 Angle3(float xmin, float xmax, float ymin, float ymax, float zmin, float zmax) { return new Vector3(Angle(xmin, xmax), Angle(ymin, ymax), Angle(zmin, zmax)); }
		#endregion

		#region Rectangle
		public static Vector2 OnRectangleEdge(float width, float height) { return OnRectangleEdge(new Vector2(width, height)); }
		/// <summary>
		/// First picks one of four sides with equal chance, then a position along that side. For
		/// size (4, 2), half is (2, 1), and case 2 gives x = 2 with y in [-1, 1). Each side gets a
		/// quarter of the points whatever its length, so short sides get more points per unit
		/// length.
		/// </summary>
		public static Vector2 OnRectangleEdge(Vector2 size)
		{
			Vector2 half = size / 2;
			// The starting value satisfies C#'s definite-assignment rule, since the switch has no
			// default branch. Int(4) only yields 0 to 3, so one case always replaces it.
			Vector2 point = half;
			switch (Int(4))
			{
				case 0: point = new Vector2(Float(-half.X, half.X), half.Y); break;
				case 1: point = new Vector2(Float(-half.X, half.X), -half.Y); break;
				case 2: point = new Vector2(half.X, Float(-half.Y, half.Y)); break;
				case 3: point = new Vector2(-half.X, Float(-half.Y, half.Y)); break;
			}
			return point;
		}
		public static Vector2 InsideRectangle(Vector2 size) { return InsideRectangle(size.X, size.Y); }
		/// <summary>
		/// Centred on the origin, so a width of 4 gives x in [-2, 2).
		/// </summary>
		public static Vector2 InsideRectangle(float width, float height) { return Float2(-width/2, width/2, -height/2, height/2); }
		#endregion

		#region Circle
		/// <summary>
		/// Rotates the unit X vector about Z by a random angle and then scales it, which puts the
		/// point at exactly circleRadius from the origin.
		/// </summary>
		public static Vector2 OnCircle(float circleRadius) { return circleRadius * Vector2.TransformNormal(Vector2.UnitX, Matrix.CreateRotationZ(Rand.Angle())); }
		/// <summary>
		/// The radius is drawn uniformly from [0, r), so points cluster towards the centre instead
		/// of spreading evenly over the area.
		/// </summary>
		public static Vector2 InsideCircle(float circleRadius) { return OnCircle(Float(circleRadius)); }
		#endregion

		#region Sphere
		/// <summary>
		/// Turns the up vector by a random X rotation followed by a random Y rotation, then scales
		/// by the radius, so the point is always sphereRadius from the origin.
		/// </summary>
		public static Vector3 PointOnSphere(float sphereRadius) { return Vector3.Transform(sphereRadius * Vector3.Up, Matrix.CreateRotationX(Rand.Angle()) * Matrix.CreateRotationY(Rand.Angle())); }
		/// <summary>
		/// Reuses PointOnSphere with a radius drawn from [0, sphereRadius).
		/// </summary>
		public static Vector3 PointInsideSphere(float sphereRadius) { return PointOnSphere(Float(sphereRadius)); }
		#endregion

		#region Box
		/// <summary>
		/// Chooses one of six faces with equal chance. One coordinate is fixed at ±half on that
		/// face's axis, and the other two are drawn across the face.
		/// </summary>
		public static Vector3 PointOnBoxFace(Vector3 boxSize)
		{
			Vector3 half = boxSize / 2;
			Vector3 point = half;
			switch (Int(6))
			{
				case 0: point = new Vector3(Float(-half.X, half.X), Float(-half.Y, half.Y), half.Z); break;
				case 1: point = new Vector3(Float(-half.X, half.X), Float(-half.Y, half.Y), -half.Z); break;
				case 2: point = new Vector3(Float(-half.X, half.X), half.Y, Float(-half.Z, half.Z)); break;
				case 3: point = new Vector3(Float(-half.X, half.X), -half.Y, Float(-half.Z, half.Z)); break;
				case 4: point = new Vector3(half.X, Float(-half.Y, half.Y), Float(-half.Z, half.Z)); break;
				case 5: point = new Vector3(-half.X, Float(-half.Y, half.Y), Float(-half.Z, half.Z)); break;
			}
			return point;
		}

		/// <summary>
		/// Chooses one of twelve edges with equal chance. Cases 0–3 run along Z, 4–7 along Y and
		/// 8–11 along X. Each fixes the other two coordinates at ±half.
		/// </summary>
		public static Vector3 PointOnBoxEdges(Vector3 boxSize)
		{
			Vector3 half = boxSize / 2;
			Vector3 point = half;
			switch (Int(12))
			{
				case 0: point = new Vector3(half.X, half.Y, Float(-half.Z, half.Z)); break;
				case 1: point = new Vector3(-half.X, -half.Y, Float(-half.Z, half.Z)); break;
				case 2: point = new Vector3(half.X, -half.Y, Float(-half.Z, half.Z)); break;
				case 3: point = new Vector3(-half.X, half.Y, Float(-half.Z, half.Z)); break;
				case 4: point = new Vector3(half.X, Float(-half.Y, half.Y), half.Z); break;
				case 5: point = new Vector3(-half.X, Float(-half.Y, half.Y), -half.Z); break;
				case 6: point = new Vector3(half.X, Float(-half.Y, half.Y), -half.Z); break;
				case 7: point = new Vector3(-half.X, Float(-half.Y, half.Y), half.Z); break;
				case 8: point = new Vector3(Float(-half.X, half.X), half.Y, half.Z); break;
				case 9: point = new Vector3(Float(-half.X, half.X), half.Y, -half.Z); break;
				case 10: point = new Vector3(Float(-half.X, half.X), -half.Y, half.Z); break;
				case 11: point = new Vector3(Float(-half.X, half.X), -half.Y, -half.Z); break;
			}
			return point;
		}
		/// <summary>
		/// Draws between -size/2 and +size/2 on each axis, so the box is centred on the origin.
		/// </summary>
		public static Vector3 PointInsideBox(Vector3 boxSize) { return Float3(-boxSize / 2, boxSize / 2); }
		public static Vector3 PointInsideBox(float x, float y, float z) { return Float3(-x / 2, x / 2, -y / 2, y / 2, -z / 2, z / 2); }
		#endregion
	}
}
