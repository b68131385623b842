using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XEL.Input
{
  /// <summary>
  /// A representation of all the gamepads for the player
  /// </summary>
  public class GamePadManager : IInputMethod
  {
    /// <summary>
    /// The player index this gamepad is polled for.
    /// </summary>
    public PlayerIndex Index { get; private set; }
    /// <summary>
    /// Only player one's connected gamepad is allowed to drive the mouse.
    /// </summary>
    public bool ControlsMouse { get { return Index == PlayerIndex.One && Current.IsConnected;  } }
    public GamePadInput Current { get; set; }
    public GamePadInput Previous { get; set; }

    public int MouseSpeed = 600;
    public GamePadManager(PlayerIndex idx)
    {
      Index = idx;
      // Both states start from the same snapshot, as in KeyManager, so nothing reads as changed on
      // the first frame.
      Previous = Current = GamePadInput.Get(Index);
    }

    /// <summary>
    /// Polling and connection management
    /// </summary>
    public void Update()
    {
      // Previous has to be saved before polling so GetChangeState can compare this frame with the
      // last one.
      Previous = Current;
      Current = GamePadInput.Get(Index);
    }

    public InputChange GetChangeState(Buttons button)
    {
      // Compares the current state with the previous one to tell a new press or release from a
      // held button.
      return InputExtensions.GetChangeFromBools(Current[button], Previous[button]);
    }
  }
}
