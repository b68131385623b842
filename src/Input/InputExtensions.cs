/*
 * Converts XNA input states into XEL input types and gives bool conversions for key and button
 * states. Also derives press edges from two samples. AllButtonValues caches every Buttons value
 * once for GetPressedButtons.
 */
using System;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework;
using XEL.GUI;

namespace XEL.Input
{
    public static class InputExtensions
    {
        /// <summary>
        /// Enum.GetValues on Buttons returns a Buttons array at runtime, so the as cast does not
        /// yield null.
        /// </summary>
        static Buttons[] AllButtonValues = Enum.GetValues(typeof(Buttons)) as Buttons[];
        public static MouseInput ToXEL(this MouseState state)
        {
            return MouseInput.FromXNA(state);
        }

        public static KeyInput ToXEL(this KeyboardState state)
        {
            return KeyInput.FromXNA(state);
        }

        public static GamePadInput ToXEL(this GamePadState state)
        {
            return GamePadInput.FromXNA(state);
        }
        /// <summary>
        /// Returns all Buttons marked as pressed in the given input state.
        /// </summary>
        public static Buttons[] GetPressedButtons(this GamePadState state)
        {
            // A buffer large enough for every button is filled in enum order and then trimmed to
            // the count found. With two buttons down the result has length 2; with none it is
            // empty.
            Buttons[] pressed = new Buttons[AllButtonValues.Length];
            int total = 0;
            for (int i = 0; i < AllButtonValues.Length; i++)
            {
                if (state.IsButtonDown(AllButtonValues[i]))
                {
                    pressed[total] = AllButtonValues[i];
                    total++;
                }
            }

            Array.Resize(ref pressed, total);
            return pressed;
        }

        public static bool ToBool(this KeyState state)
        {
            return state == KeyState.Down;
        }

        public static KeyState ToKeyState(this bool state)
        {
            return (state) ? KeyState.Down : KeyState.Up;
        }
        public static bool ToBool(this ButtonState state)
        {
            return state == ButtonState.Pressed;
        }
        public static ButtonState ToButtonState(this bool state)
        {
            return (state) ? ButtonState.Pressed : ButtonState.Released;
        }

        /// <summary>
        /// current true and previous false gives Start. Both true gives Continue. current false and
        /// previous true gives End. Both false stays None.
        /// </summary>
        public static InputChange GetChangeFromBools(bool current, bool previous)
        {
            InputChange change = InputChange.None;

            if (current == true && previous == false)
                change = InputChange.Start;
            else if (current == true && previous == true)
                change = InputChange.Continue;
            else if (current == false && previous == true)
                change = InputChange.End;

            return change;
            
        }
    }

    public static class ButtonsExtensions
    {
        /// <summary>
        /// Buttons is a flags enum, and zero is the value with no flags set, usable as an empty
        /// button value.
        /// </summary>
        public static Buttons None { get { return (Buttons)0; } }
    }
}
