/*
 * Turns the keyboard's per-key change states into one call's typed text plus a list of editing and
 * modifier keys. Listen checks a fixed set of keys through Check, which reports a key on its first
 * pressed frame and again on auto-repeat. Only the most recently pressed key repeats, because the
 * repeat key and its timer are static fields shared by every call. Shift picks between two
 * character maps, and caps lock flips only the case of letters.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;
using XEL.Input;

namespace XEL.Input
{
	public class TypingResult
	{
		public string Text;
		public List<Keys> NonText;

		public TypingResult(string text, List<Keys> nonText)
		{
			Text = text;
			NonText = nonText;
		}
		/// <summary>
		/// Has(char) searches the typed text, and Has(Keys) searches the non-text key list.
		/// </summary>
		public bool Has(char c)
		{
			return Text.Contains(c);
		}
		public bool Has(Keys k)
		{
			return NonText.Contains(k);
		}
	}

	/*
		Instead of managing individual key states from the keyboard, handles multiple keys and outputs a single string.
		
		Check for new string compounded on the Listen() call.
	 */
	public static class TypeCapturer
	{
		static Keys RepeatKey = Keys.None;
		/// <summary>
		/// With RepeatKey at None, no real key matches it, so nothing repeats until some key's
		/// press sets a timer.
		/// </summary>
		static DateTime LastRepeat = DateTime.MaxValue;
		static readonly TimeSpan REPEAT_TIME = TimeSpan.FromMilliseconds(150);		//Time between each letter typed
		static readonly TimeSpan REPEAT_START_TIME = TimeSpan.FromMilliseconds(700);//Time before repeating

		public static TypingResult Listen()
		{
			var k = Xel.Input.Keyboard;

			var txt = "";
			var nonText = new List<Keys>();
			bool shift = k.Current.Shift;

			// Shift and control are reported as their left-side keys whichever side is held, and
			// they bypass Check, so they appear on every call while held.
			if (k.Current.Shift)
				nonText.Add(Keys.LeftShift);

			if (k.Current.Ctrl)
				nonText.Add(Keys.LeftControl);

			if (Check(Keys.PageUp))
				nonText.Add(Keys.PageUp);

			if (Check(Keys.PageDown))
				nonText.Add(Keys.PageDown);

			if (Check(Keys.Back))
				nonText.Add(Keys.Back);

			if (Check(Keys.Delete))
				nonText.Add(Keys.Delete);

			if (Check(Keys.End))
				nonText.Add(Keys.End);

			if (Check(Keys.Home))
				nonText.Add(Keys.Home);

			if (Check(Keys.Left))
				nonText.Add(Keys.Left);

			if (Check(Keys.Right))
				nonText.Add(Keys.Right);

			if (Check(Keys.Up))
				nonText.Add(Keys.Up);

			if (Check(Keys.Down))
				nonText.Add(Keys.Down);

			if (Check(Keys.Space))
				txt += ' ';

			if (Check(Keys.Divide))
				txt += '/';

			if (Check(Keys.Multiply))
				txt += '*';

			if (Check(Keys.Subtract))
				txt += '-';

			if (Check(Keys.Add))
				txt += '+';

			if (Check(Keys.Decimal))
				txt += '.';

			// Caps lock inverts shift for letters only. With caps lock on and shift held, letters
			// are lowercase while digits and symbols stay shifted.
			bool caps = Keyboard.GetState().CapsLock;

			//Put these through because they require specific chars.

			if (!shift)
			{
				//Numpad
				for (int i = (int)Keys.NumPad0; i <= (int)Keys.NumPad9; i++)
				{
					// The digit is the key's distance from NumPad0 added to '0': NumPad7 gives
					// '7'. This relies on the key values being consecutive, as the digit and
					// letter loops below do.
					if (Check((Keys)i))
						txt += (char)(i - (int)Keys.NumPad0 + '0');
				}

				//Number keys top
				for (int i = (int)Keys.D0; i <= (int)Keys.D9; i++)
				{
					if (Check((Keys)i))
						txt += (char)('0' + i - (int)Keys.D0);
				}

				//Regular letters
				for (int i = (int)Keys.A; i <= (int)Keys.Z; i++)
				{
					// Caps lock picks the base letter, so Keys.C gives 'c' normally and 'C' with
					// caps lock on.
					if (Check((Keys)i))
						txt += (char)((caps ? 'A' : 'a') + i - (int)Keys.A);
				}
				//Symbols
				if (Check(Keys.OemMinus))
					txt += '-';

				if (Check(Keys.OemPlus))
					txt += '=';

				if (Check(Keys.OemOpenBrackets))
					txt += '[';

				if (Check(Keys.OemCloseBrackets))
					txt += ']';

				if (Check(Keys.OemPipe))
					txt += '\\';

				if (Check(Keys.OemSemicolon))
					txt += ';';

				if (Check(Keys.OemQuotes))
					txt += '\'';

				if (Check(Keys.OemComma))
					txt += ',';

				if (Check(Keys.OemPeriod))
					txt += '.';

				if (Check(Keys.OemQuestion))
					txt += '/';

				if (Check(Keys.OemTilde))
					txt += '`';
			}
			else
			{
				for (int i = (int)Keys.A; i <= (int)Keys.Z; i++)
				{
					if (Check((Keys)i))
						txt += (char)((caps ? 'a' : 'A') + i - (int)Keys.A);
				}

				if (Check(Keys.D0))
					txt += ')';

				if (Check(Keys.D1))
					txt += '!';

				if (Check(Keys.D2))
					txt += '@';

				if (Check(Keys.D3))
					txt += '#';

				if (Check(Keys.D4))
					txt += '$';

				if (Check(Keys.D5))
					txt += '%';

				if (Check(Keys.D6))
					txt += '^';

				if (Check(Keys.D7))
					txt += '&';

				if (Check(Keys.D8))
					txt += '*';

				if (Check(Keys.D9))
					txt += '(';

				// With shift held, the numpad acts as navigation: 9, 3, 7 and 1 act as PageUp,
				// PageDown, Home and End, and 4, 6, 8 and 2 act as the arrows. A key already
				// listed is not added twice. Because the Contains test runs first, Check is not
				// called for that numpad key in that case.
				if (!nonText.Contains(Keys.PageUp) && Check(Keys.NumPad9))
					nonText.Add(Keys.PageUp);
				if (!nonText.Contains(Keys.PageDown) && Check(Keys.NumPad3))
					nonText.Add(Keys.PageDown);
				if (!nonText.Contains(Keys.Home) && Check(Keys.NumPad7))
					nonText.Add(Keys.Home);
				if (!nonText.Contains(Keys.End) && Check(Keys.NumPad1))
					nonText.Add(Keys.End);
				if (!nonText.Contains(Keys.Left) && Check(Keys.NumPad4))
					nonText.Add(Keys.Left);
				if (!nonText.Contains(Keys.Right) && Check(Keys.NumPad6))
					nonText.Add(Keys.Right);
				if (!nonText.Contains(Keys.Up) && Check(Keys.NumPad8))
					nonText.Add(Keys.Up);
				if (!nonText.Contains(Keys.Down) && Check(Keys.NumPad2))
					nonText.Add(Keys.Down);


				if (Check(Keys.OemMinus))
					txt += '_';

				if (Check(Keys.OemPlus))
					txt += '+';

				if (Check(Keys.OemOpenBrackets))
					txt += '{';

				if (Check(Keys.OemCloseBrackets))
					txt += '}';

				if (Check(Keys.OemPipe))
					txt += '|';

				if (Check(Keys.OemSemicolon))
					txt += ':';

				if (Check(Keys.OemQuotes))
					txt += '"';

				if (Check(Keys.OemComma))
					txt += '<';

				if (Check(Keys.OemPeriod))
					txt += '>';

				if (Check(Keys.OemQuestion))
					txt += '?';

				if (Check(Keys.OemTilde))
					txt += '~';

			}

			// Characters appear in the order the keys are checked above, not in the order they
			// were pressed.
			return new TypingResult(txt, nonText);
		}

		/// <summary>
		/// A key counts as typed on a fresh press or on a repeat tick, which GetRepeatState reports
		/// as Start.
		/// </summary>
		static bool Check(Keys key)
		{
			return GetRepeatState(key) == InputChange.Start;
		}

		static InputChange GetRepeatState(Keys key)
		{
			var k = Xel.Input.Keyboard;
			var status = k.GetChangeState(key);

			switch (status)
			{
				//Reset timer
				case InputChange.Start:

					RepeatKey = key;
					// The first repeat waits for the start delay plus one repeat interval: a press
					// at time 0 repeats at about 850 ms, then every 150 ms after that. When
					// several keys start in one call, the last one checked becomes the repeat key.
					LastRepeat = DateTime.Now + REPEAT_START_TIME;

					break;

				case InputChange.Continue:

					// A held key that is not the latest pressed one stays at Continue and never
					// repeats.
					if (key == RepeatKey && LastRepeat + REPEAT_TIME < DateTime.Now)
					{
						status = InputChange.Start;
						LastRepeat = DateTime.Now;
					}

					break;

				case InputChange.End:

					// Releasing some other key leaves the current repeat key and its timer
					// running.
					if (key == RepeatKey)
						RepeatKey = Keys.None;

					break;
			}

			return status;
		}
	}
}
