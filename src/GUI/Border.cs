/*
 * Describes a four-sided box border as one BorderEdge per side, each with its own width, color and
 * style. ToOffset turns every edge's relative width into a plain offset by measuring it against
 * the container's size. Value equality, hashing and negation are built edge by edge from the
 * matching BorderEdge members.
 */
using System;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
  public struct Border : IScalarHostTwo
  {
    public static readonly Border None = new Border(BorderEdge.None);

    public BorderEdge Top;
    public BorderEdge Bottom;
    public BorderEdge Left;
    public BorderEdge Right;
    
    public Border(Scalar w, IColor c)
    {
      Top = new BorderEdge(w, c);
      Bottom = new BorderEdge(w, c);
      Left = new BorderEdge(w, c);
      Right = new BorderEdge(w, c);
    }
    
    public Border(BorderEdge t, BorderEdge b, BorderEdge l, BorderEdge r)
    {
      Top = t; Bottom = b; Left = l; Right = r;
    }
    
    public Border(BorderEdge all)
    : this(all, all, all, all)
    { }
    
    /// <summary>
    /// Top and bottom are measured against the container height, left and right against its width,
    /// so a percentage on a side edge follows the horizontal size.
    /// </summary>
    public Border ToOffset(float containerWidth, float containerHeight)
    {
      return new Border(
        Top.ToOffset(containerHeight),
        Bottom.ToOffset(containerHeight),
        Left.ToOffset(containerWidth),
        Right.ToOffset(containerWidth)
      );
    }
    
    public Border ToOffset(Vector2 containerSize)
    {
      return ToOffset(containerSize.X, containerSize.Y);
    }
    
    public IScalarHostTwo ToOffsetI(float axisX, float axisY)
    {
      return ToOffset(axisX, axisY);
    }
    
    public override bool Equals(object other)
    {
      if (!(other is Border)) { return false; }
      return Equals((Border)other);
    }
    
    public bool Equals(Border other)
    {
      return Top == other.Top && Bottom == other.Bottom && Left == other.Left && Right == other.Right;
    }
    
    public static bool operator ==(Border one, Border two)
    {
      return one.Equals(two);
    }
    
    public static bool operator !=(Border one, Border two)
    {
      return !one.Equals(two);
    }
    
    /// <summary>
    /// Seeded with 17 and folded with 23 in a fixed edge order, so equal edges placed on different
    /// sides generally hash differently.
    /// </summary>
    public override int GetHashCode()
    {
      int v = 17;
      v = v * 23 + Top.GetHashCode();
      v = v * 23 + Bottom.GetHashCode();
      v = v * 23 + Left.GetHashCode();
      v = v * 23 + Right.GetHashCode();
      return v;
    }
    
    /// <summary>
    /// Negates the width of every edge, leaving colors, styles and ridge depths as they are.
    /// </summary>
    public static Border operator -(Border negate)
    {
      return new Border(-negate.Top, -negate.Bottom, -negate.Left, -negate.Right);
    }
    
    public override string ToString()
    {
      return string.Format("T: {0} B: {1} L: {2} R: {3}", Top, Bottom, Left, Right);
    }
  }
}
