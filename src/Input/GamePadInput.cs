/*
 * Captures one gamepad reading: connection, both sticks, both triggers and the pressed buttons,
 * stamped with the local time of capture. Readings come from XNA through Get or FromXNA, and
 * button queries are membership tests on the pressed-button array.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Game = Microsoft.Xna.Framework.Game;
using ButtonState = Microsoft.Xna.Framework.Input.ButtonState;
using KeyboardState = Microsoft.Xna.Framework.Input.KeyboardState;
using Keys = Microsoft.Xna.Framework.Input.Keys;
namespace XEL.Input
{
    public class GamePadInput : IInputState, IEquatable<GamePadInput>
    {
        public DateTime Time { get; set; }

        public bool IsConnected { get; set; }

        Buttons[] _buttons;
        public Buttons[] Buttons
        {
            get
            {
                return _buttons;
            }
            set
            {
                _buttons = value;
            }
        }

        public Vector2 LeftThumbStick { get; set; }

        public Vector2 RightThumbStick { get; set; }

        public float LeftTrigger { get; set; }

        public float RightTrigger { get; set; }
        /// <summary>
        /// True when at least one button is listed, since the array holds the pressed buttons.
        /// </summary>
        public bool AnyDown { get { return _buttons.Length > 0; } }
        public bool this[Buttons b]
        {
            get
            {
                return _buttons.Contains(b);
            }
        }
        public GamePadInput(bool connected, Vector2 leftThumbStick, Vector2 rightThumbStick, float leftTrigger, float rightTrigger, params Buttons[] buttons)
        {
            IsConnected = connected;
            LeftThumbStick = leftThumbStick;
            RightThumbStick = rightThumbStick;
            LeftTrigger = leftTrigger;
            RightTrigger = rightTrigger;
            _buttons = buttons;
            Time = DateTime.Now;
        }
        /// <summary>
        /// The copy keeps the original capture time instead of the current one. It shares the same
        /// buttons array, because an array passed to a params parameter is used as is.
        /// </summary>
        public GamePadInput(GamePadInput input) : this(input.IsConnected, input.LeftThumbStick, input.RightThumbStick, input.LeftTrigger, input.RightTrigger, input.Buttons)
        {
            Time = input.Time;
        }
        public static GamePadInput Get(PlayerIndex index)
        {
            return GamePad.GetState(index).ToXEL();
        }
        public static GamePadInput FromXNA(GamePadState state)
        {
            return new GamePadInput(state.IsConnected, state.ThumbSticks.Left, state.ThumbSticks.Right, state.Triggers.Left, state.Triggers.Right, state.GetPressedButtons());
        }
        public bool IsDown(Buttons b) { return this[b]; }
        public bool IsUp(Buttons b) { return !this[b]; }

        /// <summary>
        /// Two disconnected readings are equal whatever their sticks and buttons hold. Connected
        /// readings must match sticks and triggers exactly and list the same buttons in any order,
        /// so [A, B] equals [B, A]. Time is never compared.
        /// </summary>
        public bool Equals(GamePadInput other)
        {
            if (other == null) return false;
            if (IsConnected != other.IsConnected) return false;
            if (!IsConnected) return true;
            if (LeftThumbStick != other.LeftThumbStick || RightThumbStick != other.RightThumbStick || LeftTrigger != other.LeftTrigger || RightTrigger != other.RightTrigger)
                return false;
            if (Buttons.Length != other.Buttons.Length) return false;
            foreach (var b in Buttons)
            {
                if (!other.Buttons.Contains(b)) return false;
            }
            return true;
        }
    }
}
