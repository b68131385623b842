/*
 * Static math helpers with no shared state. They include component-wise quaternion interpolation
 * through MathHelper, Max and Min over three floats or params arrays of several numeric types, an
 * int Clamp, a float Wrap into a range, and merging a list of bounding spheres. Each method works
 * only on its arguments, so calls are independent and can come in any order. Clamp, Wrap and
 * MergeSpheres are extension methods on their first parameter.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace XEL
{
	/// <summary>
	/// Contains many useful static functions that are related to math, such as Max, Min, Wrap...
	/// </summary>
	public static class XELMath
	{
		#region Static Methods

		#region MathHelper
		// Quaternion versions of MathHelper functions
		public static Quaternion SmoothStep(Quaternion value1, Quaternion value2, float amount) { return new Quaternion(MathHelper.SmoothStep(value1.X, value2.X, amount), MathHelper.SmoothStep(value1.Y, value2.Y, amount), MathHelper.SmoothStep(value1.Z, value2.Z, amount), MathHelper.SmoothStep(value1.W, value2.W, amount)); }
		/// <summary>
		/// SmoothStep and CatmullRom interpolate each of the four quaternion components separately
		/// and do not renormalise. Unit quaternions going in can therefore come out with a length
		/// other than 1.
		/// </summary>
		public static Quaternion CatmullRom(Quaternion value1, Quaternion value2, Quaternion value3, Quaternion value4, float amount) { return new Quaternion(MathHelper.CatmullRom(value1.X, value2.X, value3.X, value4.X, amount), MathHelper.CatmullRom(value1.Y, value2.Y, value3.Y, value4.Y, amount), MathHelper.CatmullRom(value1.Z, value2.Z, value3.Z, value4.Z, amount), MathHelper.CatmullRom(value1.W, value2.W, value3.W, value4.W, amount)); }
		#endregion

		#region Max
		/// <summary>
		/// Uses strict comparisons, so on a tie the earlier argument is kept. A NaN in b or c never
		/// replaces the running result, because comparisons with NaN are false.
		/// </summary>
		public static float Max(float a, float b, float c)
		{
			float result = a;
			if (b > result)
				result = b;
			if (c > result)
				result = c;
			return result;
		}
		/// <summary>
		/// Starts from float.MinValue, so an empty array returns float.MinValue. An array holding
		/// only negative infinity also returns float.MinValue. A null array throws at
		/// numbers.Length.
		/// </summary>
		public static float Max(params float[] numbers)
		{
			float result = float.MinValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] > result)
					result = numbers[i];
			}
			return result;
		}
		public static double Max(params double[] numbers)
		{
			double result = double.MinValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] > result)
					result = numbers[i];
			}
			return result;
		}
		/// <summary>
		/// An empty array returns int.MinValue, since the loop never runs.
		/// </summary>
		public static int Max(params int[] numbers)
		{
			int result = int.MinValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] > result)
					result = numbers[i];
			}
			return result;
		}
		public static short Max(params short[] numbers)
		{
			short result = short.MinValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] > result)
					result = numbers[i];
			}
			return result;
		}
		public static long Max(params long[] numbers)
		{
			long result = long.MinValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] > result)
					result = numbers[i];
			}
			return result;
		}
		/// <summary>
		/// Starts at byte.MinValue, which is 0, so an empty array and an array of zeros both return
		/// 0.
		/// </summary>
		public static byte Max(params byte[] numbers)
		{
			byte result = byte.MinValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] > result)
					result = numbers[i];
			}
			return result;
		}
		#endregion
		#region Min
		/// <summary>
		/// Mirrors the three-argument Max: strict less-than keeps the earlier value on ties.
		/// </summary>
		public static float Min(float a, float b, float c)
		{
			float result = a;
			if (b < result)
				result = b;
			if (c < result)
				result = c;
			return result;
		}
		/// <summary>
		/// Starts from float.MaxValue, so an empty array returns float.MaxValue instead of
		/// throwing.
		/// </summary>
		public static float Min(params float[] numbers)
		{
			float result = float.MaxValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] < result)
					result = numbers[i];
			}
			return result;
		}
		public static double Min(params double[] numbers)
		{
			double result = double.MaxValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] < result)
					result = numbers[i];
			}
			return result;
		}
		public static int Min(params int[] numbers)
		{
			int result = int.MaxValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] < result)
					result = numbers[i];
			}
			return result;
		}
		public static short Min(params short[] numbers)
		{
			short result = short.MaxValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] < result)
					result = numbers[i];
			}
			return result;
		}
		public static long Min(params long[] numbers)
		{
			long result = long.MaxValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] < result)
					result = numbers[i];
			}
			return result;
		}
		/// <summary>
		/// An empty array returns 255, the starting byte.MaxValue.
		/// </summary>
		public static byte Min(params byte[] numbers)
		{
			byte result = byte.MaxValue;
			for (int i = 0; i < numbers.Length; i++)
			{
				if (numbers[i] < result)
					result = numbers[i];
			}
			return result;
		}
		#endregion

		/// <summary>
		/// The min test runs first. If min exceeds max, any value at or below min returns min, so
		/// Clamp(5, 10, 3) gives 10.
		/// </summary>
		public static int Clamp(this int i, int min, int max)
		{
			if (i <= min)
				return min;
			if (i >= max)
				return max;
			return i;
		}

		/// <summary>
		/// Wraps values outside [min, max] by the range width. The endpoints themselves pass
		/// through unchanged, because both tests are strict.
		/// </summary>
		public static float Wrap(this float value, float min, float max)
		{
			if (value > max)
			{
				var diff = max - min;

				// A zero-width range cannot be wrapped, so the single bound is returned.
				if (diff == 0)
					return max;

				var fraction = (value - max) / diff;
				var fractionFloor = (float)Math.Floor(fraction);

				// The overshoot past max, reduced by whole range widths, is added to min.
				// Wrap(730, 0, 360) gives fraction 370/360 and floor 1, so the result is 0 + 370 −
				// 360 = 10. The result lies in [min, max), so the below-min branch does not run
				// after this.
				value = min + (value - max) - fractionFloor * diff;
			}

			if (value < min)
			{
				var diff = max - min;

				if (diff == 0)
					return min;

				var fraction = (min - value) / diff;
				var fractionFloor = (float)Math.Floor(fraction);

				// The shortfall below min is subtracted from max, with whole widths added back.
				// Wrap(-370, 0, 360) gives floor 1, so the result is 360 − 370 + 360 = 350, which
				// lies in (min, max].
				value = max - (min - value) + fractionFloor * diff;
			}

			return value;
		}

		/// <summary>
		/// Merges an array of bounding spheres into one.
		/// </summary>
		/// <param name="spheres"></param>
		/// <returns>A merged BoundingSphere</returns>
		public static BoundingSphere MergeSpheres(this List<BoundingSphere> spheres)
		{
			// An empty list gives a default sphere with a zero centre and zero radius. Otherwise
			// the first sphere seeds the result and each later one is merged into it.
			BoundingSphere newSphere = spheres.Count > 0 ? spheres[0] : new BoundingSphere();
			for (int i = 1; i < spheres.Count; i++)
			{
				// The list element is copied into a local because a list indexer cannot be passed
				// by ref.
				BoundingSphere sphere = spheres[i];
				BoundingSphere.CreateMerged(ref newSphere, ref sphere, out newSphere);
			}
			return newSphere;
		}
		#endregion
	}
}
