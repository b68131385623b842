using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XNAPoint = Microsoft.Xna.Framework.Point;
using MouseXNA = Microsoft.Xna.Framework.Input.Mouse;
using MouseStateXNA = Microsoft.Xna.Framework.Input.MouseState;

namespace XEL.Input
{
  public class MouseInput : IInputState, IEquatable<MouseInput>
  {
    /// <summary>
    /// The number of raw mouse wheel units that make up one scroll notch.
    /// </summary>
    /// <remarks>
    /// In Windows, most mouse drivers move the wheel in increments 
    /// of 120 units, which we define as a "click" or a "notch."
    /// </remarks>
    public const int ScrollUnit = 120;

    public DateTime Time { get; set; }
    /// <summary>Gets the x-position of the mouse cursor relative to
    /// the upper-left corner of the game window.</summary>
    public int X { get; set; }

    /// <summary>Gets the y-position of the mouse cursor relative to
    /// the upper-left corner of the game window.</summary>
    public int Y { get; set; }

    /// <summary>Gets the cumulative mouse scroll wheel value, in notches,
    /// since the game was started.
    /// <remarks>
    /// The wheel value will be positive if 
    /// the wheel has been rotated upward (toward the user) or 
    /// negative if the wheel has been rotated downward (away 
    /// from the user).
    /// </remarks>
    /// </summary>
    public int Scroll { get; set; }

    /// <summary>Gets the state of the left mouse button.</summary>
    public bool Left { get; set; }

    /// <summary>Gets the state of the middle mouse button.</summary>
    public bool Middle { get; set; }

    /// <summary>Gets the state of the right mouse button.</summary>
    public bool Right { get; set; }

    /// <summary>
    /// Gets the state of an extended mouse button.
    /// </summary>
    public bool Extra1 { get; set; }

    /// <summary>
    /// Gets the state of an extended mouse button.
    /// </summary>
    public bool Extra2 { get; set; }

    public bool this[MouseButtons key]
    {
      get { return IsDown(key); }
    }

    public bool AnyPressed
    {
      get { return this.Left || this.Right || this.Middle || this.Extra1 || this.Extra2; }
    }

    public MouseInput(int x, int y, int scroll, bool left, bool middle, bool right, bool xleft, bool xright)
    {
      X = x; Y = y; Left = left; Right = right; Middle = middle; Scroll = scroll; Extra1 = xleft; Extra2 = xright;
      Time = DateTime.Now;
    }

    public MouseInput(MouseInput input)
      : this(input.X, input.Y, input.Scroll, input.Left, input.Middle, input.Right, input.Extra1, input.Extra2)
    {
      // The chained constructor stamps the current time; this line then overwrites it so the copy
      // keeps the source's timestamp.
      this.Time = input.Time;
    }

    public static MouseInput Get()
    {
      // When touch is enabled the touch state is returned in place of the mouse state, whatever
      // TouchInput.Get yields.
      if (TouchInput.IsTouchEnabled) { return TouchInput.Get(); }
      return MouseXNA.GetState().ToXEL();
    }

    public MouseStateXNA ToXNA()
    {
      // Scroll is stored in notches, so it is scaled back to raw wheel units; a Scroll of 3
      // becomes 360.
      return new MouseStateXNA(X, Y, Scroll * MouseInput.ScrollUnit, Left.ToButtonState(), Middle.ToButtonState(), Right.ToButtonState(), Extra1.ToButtonState(), Extra2.ToButtonState());
    }

    public static MouseInput FromXNA(MouseStateXNA state)
    {
      // Integer division truncates toward zero, so raw wheel values that are not multiples of
      // ScrollUnit lose their remainder: 250 becomes 2 notches and -130 becomes -1.
      return new MouseInput(state.X, state.Y, state.ScrollWheelValue / MouseInput.ScrollUnit, state.LeftButton.ToBool(), state.MiddleButton.ToBool(), state.RightButton.ToBool(), state.XButton1.ToBool(), state.XButton2.ToBool());
    }
    
    public Point Point
    {
      get { return new Point(X, Y); }
      set { X = value.X; Y = value.Y; }
    }
    
    public Vector2 Vector2
    {
      get { return new Vector2(X, Y); }
      // Casting to int truncates toward zero, so 10.9 becomes 10 and -0.5 becomes 0.
      set { X = (int)value.X; Y = (int)value.Y; }
    }
    
    /// <summary>
    /// Buttons are listed in the order Left, Right, Middle, Extra1, Extra2, which differs from the
    /// constructor's parameter order.
    /// </summary>
    public MouseButtons[] GetPressed()
    {
      var buttons = new List<MouseButtons>();
      if (Left) { buttons.Add(MouseButtons.Left); }
      if (Right) { buttons.Add(MouseButtons.Right); }
      if (Middle) { buttons.Add(MouseButtons.Middle); }
      if (Extra1) { buttons.Add(MouseButtons.Extra1); }
      if (Extra2) { buttons.Add(MouseButtons.Extra2); }
      return buttons.ToArray();
    }
    
    public bool IsDown(MouseButtons btn)
    {
      switch (btn)
      {
        case MouseButtons.Left:
          return Left;
        case MouseButtons.Middle:
          return Middle;
        case MouseButtons.Right:
          return Right;
        case MouseButtons.Extra1:
          return Extra1;
        case MouseButtons.Extra2:
          return Extra2;
        // Any value not listed falls back to the left button's state.
        default:
          return Left;
      }
    }
    
    public bool IsUp(MouseButtons btn)
    {
      return !IsDown(btn);
    }
    
    public static MouseInput operator -(MouseInput state1, MouseInput state2)
    {
      return state1.Subtract(state2);
    }
    
    public MouseInput Subtract(MouseInput state)
    {
      // The result is a delta rather than a state: coordinates and scroll are differences, and
      // each button flag is true only where the two states disagree, so a press and a release both
      // show as true.
      return new MouseInput(X - state.X, Y - state.Y, Scroll - state.Scroll, Left != state.Left, Middle != state.Middle, Right != state.Right, Extra1 != state.Extra1, Extra2 != state.Extra2)
      {
        Time = new DateTime(Math.Abs(Time.Ticks - state.Time.Ticks))
      };
    }
    
    public Ray Ray(Viewport viewport, ICamera cam)
    {
      return Ray(viewport, cam.View, cam.Projection);
    }
    
    public Ray Ray(Viewport viewport, Matrix view, Matrix projection)
    {
      return CreatePickingRay(Point, viewport, view, projection);
    }
    
    public static Ray CreatePickingRay(XNAPoint sourcePoint, Viewport viewport, Matrix view, Matrix projection)
    {
      return CreatePickingRay(sourcePoint.X, sourcePoint.Y, viewport, view, projection);
    }
    
    /// <summary>
    /// The point is unprojected at depth 0 and depth 1 of the viewport, giving points on the near
    /// and far planes; the ray starts at the near point and points toward the far one.
    /// </summary>
    public static Ray CreatePickingRay(int x, int y, Viewport viewport, Matrix view, Matrix projection)
    {
      var pn = new Vector3(x, y, 0f);
      var pf = new Vector3(x, y, 1f);

      var near = viewport.Unproject(pn, projection, view, Matrix.Identity);
      var far = viewport.Unproject(pf, projection, view, Matrix.Identity);

      // Normalizing gives a unit direction so ray intersection distances are in world units
      // measured from the near plane.
      return new Ray(near, Vector3.Normalize(far - near));
    }
    
    public bool Equals(MouseInput other)
    {
      if (other == null) { return false; }
      // Time is left out, so two snapshots taken at different moments with the same position,
      // scroll and buttons compare equal.
      return X == other.X && Y == other.Y && Left == other.Left && Right == other.Right && Middle == other.Middle && Scroll == other.Scroll && Extra1 == other.Extra1 && Extra2 == other.Extra2;
    }
  }
}
