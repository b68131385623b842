/*
 * Holds a colour as hue in degrees plus saturation, lightness and alpha as fractions, with every
 * setter passing the value through XELMath.Wrap with that component's bounds. Comp1 to Comp4
 * expose the four components in order, so generic helpers such as ColorHelp.Lerp can work on any
 * IColor. Spin, Saturate, Lighten and Fade return new colours built through the constructor, so
 * their sums go through the same setters. Equality converts the other colour to HSL and compares
 * the four components exactly.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;

namespace XEL
{
	public struct HSL : IColor, IEquatable<IColor>
	{
		#region Fields
		private float _h;
		private float _s;
		private float _l;
		private float _a;
		#endregion

		#region Public Properties
		/// <summary>
		/// The hue in degrees.
		/// </summary>
		public float H
		{
			get
			{
				return _h;
			}
			set
			{
				_h = XELMath.Wrap(value, 0, 360);

				// An upper-bound result is folded onto 0, so 360 and 0 store the same hue.
				if (_h == 360)
				{
					_h = 0;
				}
			}
		}

		/// <summary>
		/// The saturation in percent.
		/// </summary>
		public float S
		{
			get
			{
				return _s;
			}
			set
			{
				_s = XELMath.Wrap(value, 0, 1);
			}
		}

		/// <summary>
		/// The luminosity in percent.
		/// </summary>
		public float L
		{
			get
			{
				return _l;
			}
			set
			{
				_l = XELMath.Wrap(value, 0, 1);
			}
		}

		/// <summary>
		/// The alpha in percent.
		/// </summary>
		public float A
		{
			get
			{
				return _a;
			}
			set
			{
				_a = XELMath.Wrap(value, 0, 1);
			}
		}
		#endregion

		#region Constructors
		public HSL(HSL hsl)
			: this(hsl.H, hsl.S, hsl.L, hsl.A)
		{
		}

		/// <summary>
		/// Full saturation, half lightness and full alpha give the pure hue, as used by the named
		/// colours below.
		/// </summary>
		public HSL(float h)
			: this(h, 1, 0.5f, 1)
		{
		}

		public HSL(float h, float s, float l)
			: this(h, s, l, 1)
		{
		}

		public HSL(float h, float s, float l, float a)
			: this()
		{
			this.H = h;
			this.S = s;
			this.L = l;
			this.A = a;
		}
		#endregion

		#region Public Methods
		/// <summary>
		/// Uses chroma C, the sector value H' = H / 60 and the second-largest channel X; ColorHelp
		/// picks the channel order from the hue, and adding m = L − C/2 lifts all three channels.
		/// For Green (120, 1, 0.5): C = 1, H' = 2, X = 1 × (1 − |0 − 1|) = 0 and m = 0.
		/// </summary>
		public RGB ToRGB()
		{
			float C = Chroma;
			float Hp = Hue / 60f;
			float X = C * (1f - Math.Abs((Hp % 2f) - 1f));
			RGB rgb = ColorHelp.IntermediateRGB(Hue, C, X);

			float m = L - C * 0.5f;

			rgb.R += m;
			rgb.B += m;
			rgb.G += m;

			rgb.A = A;

			return rgb;
		}
		#endregion

		#region IColor Implementation
		public float Alpha
		{
			get
			{
				return A;
			}
		}

		public float Hue
		{
			get
			{
				return H;
			}
			set
			{
				H = value;
			}
		}

		public float Brightness
		{
			get
			{
				return L;
			}
		}

		public float Comp1
		{
			get
			{
				return H;
			}
			set
			{
				H = value;
			}
		}

		public float Comp2
		{
			get
			{
				return S;
			}
			set
			{
				S = value;
			}
		}

		public float Comp3
		{
			get
			{
				return L;
			}
			set
			{
				L = value;
			}
		}

		public float Comp4
		{
			get
			{
				return A;
			}
			set
			{
				A = value;
			}
		}

		public static float GetChroma(float s, float l)
		{
			// Chroma is largest at half lightness and falls to 0 at black or white, e.g. S 1 and L
			// 0.75 give (1 − |1.5 − 1|) × 1 = 0.5.
			return (1f - Math.Abs((2f * l) - 1f)) * s;
		}

		public float Chroma
		{
			get
			{
				return GetChroma(S, L);
			}
		}

		public Color ToXNA()
		{
			return this.ToRGB().ToXNA();
		}

		/// <summary>
		/// Lets an HSL be passed wherever an XNA Color is expected, going through RGB.
		/// </summary>
		public static implicit operator Color(HSL hsl)
		{
			return hsl.ToXNA();
		}

		public static implicit operator HSL(Color xna)
		{
			return ColorHelp.ToHSL(xna);
		}

		public override string ToString()
		{
			// Alpha is left out only when it is exactly 1, so White prints "hsl(0, 0, 1)" and
			// Transparent prints "hsl(0, 0, 0, 0)".
			if (A == 1)
			{
				return string.Format("hsl({0}, {1}, {2})", H, S, L);
			}
			else
			{
				return string.Format("hsl({0}, {1}, {2}, {3})", H, S, L, A);
			}
		}

		public static HSL Lerp(HSL one, HSL two, float amt)
		{
			return ColorHelp.Lerp<HSL>(one, two, amt);
		}

		public HSL Lerp(HSL otherColor, float amt)
		{
			return ColorHelp.Lerp<HSL>(this, otherColor, amt);
		}

		public static HSL Average(HSL c1, HSL c2)
		{
			return ColorHelp.Average<HSL>(c1, c2);
		}

		public HSL Average(HSL otherColor)
		{
			return Average(this, otherColor);
		}
		#endregion

		#region Static Precreated
		public static readonly HSL Transparent = new HSL(0, 0, 0, 0);
		public static readonly HSL White = new HSL(0, 0, 1);
		public static readonly HSL Gray75 = new HSL(0, 0, 0.75f);
		public static readonly HSL Gray50 = new HSL(0, 0, 0.50f);
		public static readonly HSL Gray25 = new HSL(0, 0, 0.25f);
		public static readonly HSL Black = new HSL(0, 0, 0); //Black!
		public static readonly HSL Red = new HSL(0); //Red!
		public static readonly HSL Orange = new HSL(30);
		public static readonly HSL Yellow = new HSL(60);
		public static readonly HSL Chartreuse = new HSL(90);
		public static readonly HSL Green = new HSL(120); //Green!
		public static readonly HSL SpringGreen = new HSL(150);
		public static readonly HSL Cyan = new HSL(180);
		public static readonly HSL Azure = new HSL(210);
		public static readonly HSL Blue = new HSL(240); //Blue!
		public static readonly HSL Violet = new HSL(270);
		public static readonly HSL Magenta = new HSL(300);
		public static readonly HSL Rose = new HSL(330);
		#endregion

		public IColor Spin(float amt)
		{
			return new HSL(H + amt, S, L, A);
		}

		public IColor Saturate(float amt)
		{
			return new HSL(H, S + amt, L, A);
		}

		/// <summary>
		/// The sum is not limited here; it goes through the L setter's Wrap.
		/// </summary>
		public IColor Lighten(float amt)
		{
			return new HSL(H, S, L + amt, A);
		}

		public IColor Fade(float amt)
		{
			return new HSL(H, S, L, A + amt);
		}

		#region Conversions
		public Vector3 ToVector3()
		{
			// Hue is divided by 360 so all vector components share a 0–1 range, e.g. 180 becomes
			// 0.5.
			return new Vector3(H / 360, S, L);
		}

		public Vector4 ToVector4()
		{
			return new Vector4(H / 360, S, L, A);
		}

		public HSL ToHSL()
		{
			return this;
		}

		#endregion

		#region Operators
		/// <summary>
		/// Whether one color equals another abstractly (comparing components).
		/// </summary>
		/// <param name="a"></param>
		/// <param name="b"></param>
		/// <returns></returns>
		public static bool operator ==(HSL a, IColor b)
		{
			if (Object.ReferenceEquals(a, null))
			{
				return Object.ReferenceEquals(b, null);
			}

			if (Object.ReferenceEquals(b, null))
			{
				return Object.ReferenceEquals(a, null);
			}

			// An RGB colour equals an HSL one when its HSL form matches on all four components,
			// compared exactly as floats.
			HSL other = b.ToHSL();

			return other.Comp1 == a.Comp1 && other.Comp2 == a.Comp2 && other.Comp3 == a.Comp3 && other.Comp4 == a.Comp4;
		}

		public static bool operator ==(HSL a, HSL b)
		{
			if (Object.ReferenceEquals(a, null))
			{
				return Object.ReferenceEquals(b, null);
			}

			if (Object.ReferenceEquals(b, null))
			{
				return Object.ReferenceEquals(a, null);
			}

			return b.Comp1 == a.Comp1 && b.Comp2 == a.Comp2 && b.Comp3 == a.Comp3 && b.Comp4 == a.Comp4;
		}

		public static bool operator !=(HSL a, IColor b)
		{
			return !(a == b);
		}

		public static bool operator !=(HSL a, HSL b)
		{
			return !(a == b);
		}
		
		public bool Equals(HSL other)
		{
			if (Object.ReferenceEquals(other, null))
			{
				return false;
			}

			return other.Comp1 == this.Comp1 && other.Comp2 == this.Comp2 && other.Comp3 == this.Comp3 && other.Comp4 == this.Comp4;
		}

		public bool Equals(IColor other)
		{
			if (Object.ReferenceEquals(other, null))
			{
				return false;
			}

			return this.Equals(other.ToHSL());
		}

		public override bool Equals(object other)
		{
			// An object that is not an IColor becomes null here, so Equals returns false.
			return this.Equals(other as IColor);
		}

		public override int GetHashCode()
		{
			// Combines the four components in order; equal colours have equal components and
			// therefore equal hashes.
			int hash = 17;
			hash = hash * 23 + Comp1.GetHashCode();
			hash = hash * 23 + Comp2.GetHashCode();
			hash = hash * 23 + Comp3.GetHashCode();
			hash = hash * 23 + Comp4.GetHashCode();
			
			return hash;
		}
		#endregion
	}
}
