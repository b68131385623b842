using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input.Touch;

namespace XEL.Input
{
  /// <summary>
  /// A utility class for working with touch-based input devices.
  /// </summary>
  public class TouchInput
  {
    private static bool _detectedTouchAvailable;
    private static bool _touchAvailable;
    
    public static MouseInput LastTouchState
    {
      get;
      internal set;
    }
    
    public static bool IsTouchAvailable
    {
      get
      {
        // Detection runs once; after the first read the cached result is returned.
        if (!_detectedTouchAvailable)
        {
          _touchAvailable = TouchPanel.GetCapabilities().IsConnected;
          _detectedTouchAvailable = true;
        }
        return _touchAvailable;
      }
    }
    
    public static bool IsTouchEnabled { get; set; }
    
    static TouchInput()
    {
      LastTouchState = new MouseInput(0,0,0, false, false, false, false, false);
    }
    
    /// <summary>
    /// The first touch reads as the mouse with the left button down; with no touch the last
    /// position stays, with the button up.
    /// </summary>
    public static MouseInput Get()
    {
      TouchCollection touches = TouchPanel.GetState();
      if (touches.Count > 0)
        LastTouchState = new MouseInput((int)touches[0].Position.X, (int)touches[0].Position.Y, 0, true, false, false, false, false);
      else
        LastTouchState = new MouseInput(LastTouchState.X, LastTouchState.Y, 0, false, false, false, false, false);
      return LastTouchState;
    }
  }
}
