using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using System.Linq;

namespace XEL.Input
{
    /// <summary>
    /// Gets the state of a PC keyboard and updates a keystate.
    /// These states can be compared to find new keys, released keys, and keydngs
    /// </summary>
    public class KeyManager : IInputMethod
    {
        /// <summary>
        /// Last recorded key state
        /// </summary>
        public KeyInput Current { get; set; }
        /// <summary>
        /// State before last
        /// </summary>
        public KeyInput Previous { get; set; }

        /// <summary>
        /// Is anything pressed
        /// </summary>
        public bool IsActive { get { return Current.AnyDown || Previous.AnyDown; } }

        /// <summary>
        /// Is there a key that is pressed right now that just transitioned.
        /// </summary>
        public bool AnyPressed { get { return Current.Keys.Any(k => WasPressed(k)); ; } }
        /// <summary>
        /// Is there a key that is pressed right now that has not just transitioned.
        /// </summary>
        public bool AnyHeld { get { return Current.Keys.Any(k => WasHeld(k)); } }
        /// <summary>
        /// Was there a key that went from down to up on the last two states
        /// </summary>
        public bool AnyReleased { get { return Previous.Keys.Any(k => WasReleased(k)); } }

        /// <param name="key"></param>
        /// <returns>If the key transitioned over the last cycle</returns>
        public bool WasPressed(Keys key) { return Current.IsDown(key) && Previous.IsUp(key); }
        /// <param name="key"></param>
        /// <returns>If the key stayed down for the last cycle</returns>
        public bool WasHeld(Keys key) { return Current.IsDown(key) && Previous.IsDown(key); }
        /// <param name="key"></param>
        /// <returns>If the key transitioned from down to up</returns>
        public bool WasReleased(Keys key) { return Current.IsUp(key) && Previous.IsDown(key); }
        /// <param name="key"></param>
        /// <returns>if the key is different from the last state</returns>
        public bool HasChanged(Keys key) { return Current[key] != Previous[key]; }
        /// <param name="key"></param>
        /// <returns>The state of the key (state: either up, down, or nothing happend with the key)</returns>
        public InputChange GetChangeState(Keys key) { return InputExtensions.GetChangeFromBools(Current[key], Previous[key]); }
        

        /// <summary>
        /// Both states start from the same snapshot, so nothing reads as pressed or released on the
        /// first frame.
        /// </summary>
        public KeyManager() 
        {
            Previous = KeyInput.Get();
            Current = KeyInput.Get();
        }
        
        /// <summary>
        /// Stores the current key state into the previous
        /// Updates the current state
        /// </summary>
        public void Update()
        {
            // Must run once per frame and before the Was queries; calling it twice in one frame
            // loses transitions.
            Previous = Current;
            Current = KeyInput.Get();
        }
    }

    /// <summary>
    /// Records the state of the key at a specific time in a collection of key states.
    /// This is part of a pair of objects for comparing differences in the KeyStates.
    /// </summary>
    public class KeyInput : IInputState, IEquatable<KeyInput>
    {
        #region Public Members

        /// <summary>
        /// Set when the state is captured; the copy constructor keeps the source's time.
        /// </summary>
        public DateTime Time { get; set; }

        public Keys[] Keys { get { return _keys; } set { _keys = value; } }

        /// <summary>
        /// Keys holds only the pressed keys, so a non-empty array means something is down.
        /// </summary>
        public bool AnyDown { get { return Keys.Length > 0; } }
        /// <summary>
        /// Is the left or right shift down.
        /// </summary>
        public bool Shift { get { return this[Microsoft.Xna.Framework.Input.Keys.LeftShift] || this[Microsoft.Xna.Framework.Input.Keys.RightShift]; } }
        /// <summary>
        /// Is the left or right control down.
        /// </summary>
        public bool Ctrl { get { return this[Microsoft.Xna.Framework.Input.Keys.LeftControl] || this[Microsoft.Xna.Framework.Input.Keys.RightControl]; } }
        /// <summary>
        /// Is the left or right alt down.
        /// </summary>
        public bool Alt { get { return this[Microsoft.Xna.Framework.Input.Keys.LeftAlt] || this[Microsoft.Xna.Framework.Input.Keys.RightAlt]; } }
        /// <summary>
        /// Is the left or right windows key down.
        /// </summary>
        public bool Windows { get { return this[Microsoft.Xna.Framework.Input.Keys.LeftWindows] || this[Microsoft.Xna.Framework.Input.Keys.RightWindows]; } }

        #endregion

        #region Constructors

        /// <summary>
        /// The array is stored without copying, so later changes to it change this state.
        /// </summary>
        public KeyInput(params Keys[] keys) 
        {
            _keys = keys;
            Time = DateTime.Now;
        }
        
        /// <summary>
        /// Shares the source's key array rather than copying it.
        /// </summary>
        public KeyInput(KeyInput input) : this(input.Keys) { Time = input.Time; }

        public static KeyInput Get()
        {
            return Microsoft.Xna.Framework.Input.Keyboard.GetState().ToXEL();
        }

        #endregion

        #region Comparisons

        public KeyboardState ToXNA()
        {
            return new KeyboardState(Keys);
        }

        public static KeyInput FromXNA(KeyboardState state)
        {
            return new KeyInput(state.GetPressedKeys());
        }

        /// <summary>
        /// Quick bool if the key is down
        /// </summary>
        public bool IsDown(Keys key) { return this[key]; }
        /// <summary>
        /// Quick bool if the key is up.
        /// </summary>
        public bool IsUp(Keys key) { return !this[key]; }

        /// <summary>
        /// Compares the key sets regardless of order. This assumes there are no duplicate keys;
        /// only equal lengths plus containment are checked.
        /// </summary>
        public bool Equals(KeyInput other)
        {
            if (other == null) return false;

            if (Keys.Length != other.Keys.Length) return false;

            for (int i = 0; i < Keys.Length; i++)
                if (!other.Keys.Contains(Keys[i])) return false;

            return true;
        }

        #endregion

        #region  Privates
        /// <summary>
        /// Qucik bool if the key id down.
        /// </summary>
        public bool this[Keys key] { get { return _keys.Contains(key); } }

        private Keys[] _keys;
        #endregion
    }
}
