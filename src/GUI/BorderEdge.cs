/*
 * Holds one side of a border: a Scalar width, a color, a drawing style and a ridge depth. ToOffset
 * resolves the width against an axis length into a plain offset while copying the rest. Implicit
 * conversions let an edge stand in directly for its color or its width.
 */
using System;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
  public struct BorderEdge : IScalarHostOne
  {
    public static readonly BorderEdge None = new BorderEdge((Scalar)0, ColorHelp.ToRGB(Microsoft.Xna.Framework.Color.Transparent));
    
    public Scalar Width;
    
    public IColor Color;
    
    public BorderStyle Style;
    
    /// <summary>
    /// Measurement in pixels that determines depth for ridge + groove style borders.
    /// </summary>
    public float Ridge;
    /// <summary>
    /// With only a width and a color, the edge is solid and has no ridge depth.
    /// </summary>
    public BorderEdge(Scalar w, IColor c)
    {
      Style = BorderStyle.Solid;
      Width = w;
      Color = c;
      Ridge = 0f;
    }
    public BorderEdge(Scalar w, IColor c, BorderStyle s)
    : this(w, c, s, 0f)
    { }
    
    public BorderEdge(Scalar w, IColor c, BorderStyle s, float r)
    {
      Style = s;
      Width = w;
      Color = c;
      Ridge = r;
    }
    
    /// <summary>
    /// Adds the percentage part, scaled by the axis length, to the fixed offset; Offset 2 and
    /// Percent 0.5 over an axis of 100 give 2 + 50 = 52.
    /// </summary>
    public BorderEdge ToOffset(float axisSize)
    {
      return new BorderEdge((Scalar)(float)(Width.Offset + Width.Percent * axisSize), Color, Style, Ridge);
    }
    
    public IScalarHostOne ToOffsetI(float axisSize)
    {
      return ToOffset(axisSize);
    }
    
    /// <summary>
    /// Works on the parameter's own copy of the struct, so the caller's edge is unchanged; only the
    /// width's sign flips.
    /// </summary>
    public static BorderEdge operator -(BorderEdge negate)
    {
      negate.Width = -negate.Width;
      return negate;
    }
    
    public override bool Equals(object other)
    {
      if (!(other is BorderEdge)) { return false; }
      return Equals((BorderEdge)other);
    }
    
    public bool Equals(BorderEdge other)
    {
      // Colors are compared by value through their Equals, as == on IColor compares references.
      return Width == other.Width && Equals(Color, other.Color) && Style == other.Style && Ridge == other.Ridge;
    }
    
    public static bool operator ==(BorderEdge one, BorderEdge two)
    {
      return one.Equals(two);
    }
    
    public static bool operator !=(BorderEdge one, BorderEdge two)
    {
      return !one.Equals(two);
    }
    
    public override int GetHashCode()
    {
      int v = 17;
      v = v * 23 + Width.GetHashCode();
      v = v * 23 + Color.GetHashCode();
      v = v * 23 + Style.GetHashCode();
      v = v * 23 + Ridge.GetHashCode();
      return v;
    }
    
    /// <summary>
    /// Converts through the edge's color, turning it into the framework's color type.
    /// </summary>
    public static implicit operator Microsoft.Xna.Framework.Color(BorderEdge obj)
    {
      return obj.Color.ToXNA();
    }
    public static implicit operator Scalar(BorderEdge obj)
    {
      return obj.Width;
    }
    
    public override string ToString()
    {
      return Width + " " + Color;
    }
  }
}
