/*
 * Pairs a colour with a position in a gradient; ToString prints the position as a percent, e.g.
 * 0.5 with White gives "50% hsl(0, 0, 1)".
 */
using Microsoft.Xna.Framework;

namespace XEL.Graphics
{
	public struct ColorStop
	{
		public IColor Value;
		public float Position;

		public ColorStop(IColor value, float pos)
		{
			Value = value;
			Position = pos;
		}

		public override string ToString()
		{
			return (Position * 100) + "% " + Value.ToString();
		}

		public static readonly ColorStop TransparentZero = new ColorStop(HSL.Transparent, 0);

		public static readonly ColorStop Default = ColorStop.TransparentZero;
	}
}
