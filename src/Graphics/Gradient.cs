using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;

namespace XEL.Graphics
{
	public struct Gradient
	{
		public List<ColorStop> Stops;

		public bool IsVisible
		{
			get
			{
				// Visible only when some stop has a nonzero Comp4; every HSL stop has it as alpha.
				return Stops != null && Stops.Count > 0 && !Stops.All((cs) => cs.Value.Comp4 == 0);
			}
		}

		/// <summary>
		/// Throws when Stops is null, as in a default Gradient.
		/// </summary>
		public int Length
		{
			get
			{
				return Stops.Count;
			}
		}

		public Gradient(params ColorStop[] cstops)
		{
			Stops = new List<ColorStop>();
			Stops.AddRange(cstops);
		}

		/// <summary>
		/// Two stops from baseColor lightened by half of brightVar and darkened by the other half;
		/// 0.2 gives L+0.1 down to L-0.1.
		/// </summary>
		public Gradient(IColor baseColor, float brightVar)
			: this(new IColor[] { baseColor.Lighten(brightVar / 2), baseColor.Lighten(-brightVar / 2) })
		{
		}

		/// <summary>
		/// Spreads colours evenly; four colours land at 0, 1/3, 2/3 and 1. Fewer than two colours
		/// leaves Stops empty.
		/// </summary>
		public Gradient(params IColor[] colors)
		{
			Stops = new List<ColorStop>();

			if (colors.Length > 1)
			{
				float increment = 1f / (colors.Length - 1);

				for (int i = 0; i < colors.Length; i++)
				{
					Stops.Add(new ColorStop(colors[i], i * increment));
				}
			}
		}

		#region Methods
		public static readonly Gradient WhiteToBlack = new Gradient(
			new ColorStop(HSL.White, 0),
			new ColorStop(HSL.Black, 1));

		public static readonly Gradient Transparent = new Gradient(
			new ColorStop(HSL.Transparent, 0),
			new ColorStop(HSL.Transparent, 1));

		/// <summary>
		/// Blends each component between the two stops around position; the hue is blended linearly
		/// and doesn't take the short way round.
		/// </summary>
		public C ColorAt<C>(float position) where C : IColor, new()
		{
			// Outside the stops the end colours continue.
			ValidateStops();
			position = MathHelper.Clamp(position, Stops[0].Position, Stops[Stops.Count - 1].Position);
			var stopInd = IndexAt(position);
			// Two stops at the same position divide by zero here.
			var realPos = (position - Stops[stopInd].Position) / (Stops[stopInd + 1].Position - Stops[stopInd].Position);
			var color = new C();
			// The stops are converted to C first, so their components are blended in C's space.
			bool hsl = color is HSL;
			IColor from = hsl ? Stops[stopInd].Value.ToHSL() : Stops[stopInd].Value.ToRGB();
			IColor to = hsl ? Stops[stopInd + 1].Value.ToHSL() : Stops[stopInd + 1].Value.ToRGB();

			color.Comp1 = MathHelper.Lerp(from.Comp1, to.Comp1, realPos);
			color.Comp2 = MathHelper.Lerp(from.Comp2, to.Comp2, realPos);
			color.Comp3 = MathHelper.Lerp(from.Comp3, to.Comp3, realPos);
			color.Comp4 = MathHelper.Lerp(from.Comp4, to.Comp4, realPos);

			return color;
		}

		/// <summary>
		/// Returns the first stop i with Stops[i] &lt;= position &lt;= Stops[i+1], or 0 when
		/// position is outside the range.
		/// </summary>
		public int IndexAt(float position)
		{
			// Sorts and pads Stops in place, so calling it reorders the caller's list; it runs before
			// the lock, as it creates a missing list.
			ValidateStops();
			lock(Stops)
			{
				for (int i = 0; i < Stops.Count - 1; i++)
				{
					if (Stops[i].Position <= position && position <= Stops[i + 1].Position)
					{
						return i;
					}
				}
			}

			return 0;
		}

		public void ValidateStops()
		{
			if (Stops == null)
			{
				Stops = new List<ColorStop>();
			}

			while (Stops.Count < 2)
			{
				// Padding stops repeat the last colour, or are transparent when there is none.
				Stops.Add(new ColorStop(Stops.Count > 0 ? Stops[Stops.Count - 1].Value : HSL.Transparent, 0));
			}

			Stops.Sort((s1, s2) => s1.Position.CompareTo(s2.Position));

			// When every stop sits at 0 the last is moved to 1 so the range isn't empty.
			if (Stops.Last().Position == 0)
			{
				var stop = Stops[Stops.Count - 1];
				stop.Position = 1;
				Stops[Stops.Count - 1] = stop;
			}
		}
		#endregion
	}
}
