using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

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
        // Detection runs once; after the first read the cached result is returned and is always
        // false here.
        if (!_detectedTouchAvailable)
        {
          _touchAvailable = false;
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
    /// Returns null, so MouseInput.Get yields null whenever IsTouchEnabled is set.
    /// </summary>
    public static MouseInput Get()
    {
      return null;
    }
  }
}
