/*
 * Keeps current and previous mouse snapshots and their difference, and answers press, hold,
 * release and double-click queries from them. Each Update records releases for double-click timing
 * and shifts the current snapshot to previous. It can also scale motion by moving the hardware
 * cursor, then reads a new snapshot, adjusting its scroll value.
 */
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

using XEL;
using System;

namespace XEL.Input
{
	public class MouseManager : IInputMethod
	{
		/// <summary>
		/// Every MouseButtons value, used by the Any… properties.
		/// </summary>
		public readonly static MouseButtons[] ButtonValues = Enum.GetValues(typeof(MouseButtons)).OfType<MouseButtons>().ToArray();

		public static bool ApplySensitivity = true;
		public static float Sensitivity = 0.5F;

		public int ScrollAdjustment { get; set; }

		protected MouseInput _current;
		protected MouseInput _previous;
		private TimeSpan _doubleClickTime = TimeSpan.FromMilliseconds (400);
		private MouseInput _delta;

		public MouseInput lastLeftClick, lastRightClick, lastMiddleClick, lastX1Click, lastX2Click;


		public MouseInput Current {
			get { return _current; }
			// The setter recomputes Delta, so after either snapshot is assigned Delta equals
			// Current minus Previous.
			set {
				_current = value;
				GetDelta();
			}
		} 
		public MouseInput Previous {
			get { return _previous; }
			set {
				_previous = value;
				GetDelta();
			}
		}

		public TimeSpan DoubleClickTime {
			get { return _doubleClickTime; }
			set { _doubleClickTime = value; }
		}

		public bool HasChanged => (
			(Delta.X != 0) || 
			(Delta.Y != 0) || 
			(Delta.Left != false) ||
			(Delta.Right != false) || 
			(Delta.Scroll != 0) || 
			(Delta.Middle != false) || 
			(Delta.Extra1 != false) || 
			(Delta.Extra2 != false)
		);

		public bool HasMoved => (
			(Delta.X != 0) || 
			(Delta.Y != 0) 
		);

		public MouseInput Delta => _delta;

		public MouseManager() {
			// Previous is written to the field so the first delta is computed only once both
			// snapshots exist.
			_previous = MouseInput.Get();
			Current = MouseInput.Get();
		}

		private void GetDelta () {
			_delta = Current - Previous;
		}

		public bool WasPressed (MouseButtons btn) {
			return (Current.IsDown(btn) && Previous.IsUp(btn));
		}

		public bool WasHeld (MouseButtons btn) {
			return (Current.IsDown(btn) && Previous.IsDown(btn));
		}

		public bool WasReleased (MouseButtons btn) {
			return (Current.IsUp(btn) && Previous.IsDown(btn));
		}

		public InputChange GetChangeState (MouseButtons btn) {
			return InputExtensions.GetChangeFromBools( Current[ btn ], Previous[ btn ]);
		}




		public bool AnyDoubleClicks => ButtonValues.Any((ev) => DoubleClicked(ev));

		public bool AnyPressed => ButtonValues.Any((ev) => WasPressed(ev));

		public bool AnyReleased => ButtonValues.Any((ev) => WasReleased(ev));

		public bool AnyHeld => ButtonValues.Any((ev) => WasHeld(ev));

		/// <summary>
		/// True only on the frame a button is released within DoubleClickTime of its prior recorded
		/// release; with no earlier release the time is MinValue and the check fails. Unlisted
		/// buttons use the left button's time.
		/// </summary>
		public bool DoubleClicked (MouseButtons btn) {
			if (WasReleased(btn)) {
				var lastClickTime = btn switch {
					MouseButtons.Left => lastLeftClick?.Time ?? DateTime.MinValue,
					MouseButtons.Right => lastRightClick?.Time ?? DateTime.MinValue,
					MouseButtons.Middle => lastMiddleClick?.Time ?? DateTime.MinValue,
					MouseButtons.Extra1 => lastX1Click?.Time ?? DateTime.MinValue,
					MouseButtons.Extra2 => lastX2Click?.Time ?? DateTime.MinValue,
					_ => lastLeftClick?.Time ?? DateTime.MinValue,
				};

				return DateTime.Now.Subtract(lastClickTime) <= DoubleClickTime;
			}

			return false;
		}



		

		public void Update() {
			// This runs before Previous is shifted, so a release seen in the last frame's pair is
			// stored with that frame's snapshot, giving DoubleClicked an earlier release to
			// compare against.
			UpdateDoubleClickTimers();
			
			Previous = Current;

			if (ApplySensitivity) {
				var actualMouse = MouseInput.Get();
				var x = actualMouse.X;
				var y = actualMouse.Y;
				var mx = Current.X;
				var my = Current.Y;
				
				// The default Sensitivity of 0.5 gives a scale of 1, leaving motion unchanged; at
				// 1.0 a 10-pixel move becomes 15.
				var sensitivityScale = Sensitivity + 0.5F;

				float newX = x - mx;
				float newY = y - my;
				newX *= sensitivityScale;
				newY *= sensitivityScale;

				// The hardware cursor is moved to the scaled position, so the next reading already
				// includes the sensitivity. With no motion it is left alone, as a reading taken
				// without mouse focus is stale and moving back onto it would undo the user's move.
				if (newX != 0 || newY != 0)
					Microsoft.Xna.Framework.Input.Mouse.SetPosition((int)( mx + newX ), (int)( my + newY ));
			}

			var mouseInput = MouseInput.Get();
			

			if (ScrollAdjustment != 0) {
				// The adjustment is given in raw units: with a unit of 120, an adjustment of 240
				// adds 2.
				mouseInput.Scroll += ScrollAdjustment / MouseInput.ScrollUnit;
			}

			Current = mouseInput;
		}


		private void UpdateDoubleClickTimers() {			
			if (WasReleased(MouseButtons.Left)) lastLeftClick = Current;
			if (WasReleased(MouseButtons.Right)) lastRightClick = Current;
			if (WasReleased(MouseButtons.Middle)) lastMiddleClick = Current;
			if (WasReleased(MouseButtons.Extra1)) lastX1Click = Current;
			if (WasReleased(MouseButtons.Extra2)) lastX2Click = Current;
		}

		public void SetMousePositionFromCurrent() {
			Microsoft.Xna.Framework.Input.Mouse.SetPosition(Current.X, Current.Y);
		}
	}
}
