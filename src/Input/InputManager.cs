/*
 * Polls the mouse, keyboard and four gamepads each frame and records the last time any of them
 * changed, so idle time can be measured. When ControllerControlsMouse is on, pad one can drive the
 * mouse position, wheel and buttons. It does this by building a new mouse snapshot and moving the
 * OS cursor to it. A static camera helper then uses the resulting mouse and key state to orbit,
 * pan and zoom a Camera around the origin.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XEL.Input
{
    public class InputManager
    {
		public const int ScrollUnit = 120;

		/// <summary>
		/// These settings are static, so they are shared by every InputManager instance.
		/// </summary>
		public static bool ControllerControlsMouse = true;
		public static bool KeepMouseOnScreen = false;
		public static float ControllerScrollSpeed = 6f;
        public static float CamControlSpeed = 2f;
		
		public DateTime LastInputUtc { get; private set; }

		/// <summary>
		/// Running total of right-stick scroll; it is only ever added to, so it keeps growing while
		/// the stick is pushed and sits on top of the raw wheel value each frame.
		/// </summary>
		private float ControllerTotalMouseScroll = 0F;

		public MouseManager Mouse = new MouseManager();
		public KeyManager Keyboard = new KeyManager();
		public Dictionary<PlayerIndex, GamePadManager> GamePad;


		/// <summary>
		/// All four player slots get a manager up front, so indexing GamePad by any PlayerIndex
		/// finds an entry.
		/// </summary>
		public InputManager() {
			GamePad = new Dictionary<PlayerIndex, GamePadManager>();
			GamePad.Add(PlayerIndex.One, new GamePadManager(PlayerIndex.One));
			GamePad.Add(PlayerIndex.Two, new GamePadManager(PlayerIndex.Two));
			GamePad.Add(PlayerIndex.Three, new GamePadManager(PlayerIndex.Three));
			GamePad.Add(PlayerIndex.Four, new GamePadManager(PlayerIndex.Four));

			LastInputUtc = DateTime.UtcNow;
		}
		
		public void Update(float time) {
			// States are refreshed first so the pad reads this frame's sticks and its result
			// replaces the raw Mouse.Current.
			UpdateStates(time);

			if (ControllerControlsMouse) {
				UpdateMouseUsingGamePad(PlayerIndex.One);
			}
		}

		public void UpdateStates(float time) {
			Mouse.Update();
			// Any change on any device moves LastInputUtc forward, which lets idle time be
			// measured. Previous holds the gamepad's scroll total when the pad drove the mouse, so
			// the raw reading gets it too before the two are compared.
			var mouse = new MouseInput(Mouse.Current);
			if (ControllerControlsMouse && GamePad[PlayerIndex.One].ControlsMouse)
				mouse.Scroll += (int)ControllerTotalMouseScroll;
			if (!mouse.Equals(Mouse.Previous)) {
				LastInputUtc = DateTime.UtcNow;
			}

			Keyboard.Update();
			if (!Keyboard.Current.Equals(Keyboard.Previous)) {
				LastInputUtc = DateTime.UtcNow;
			}

			GamePad[PlayerIndex.One].Update();
			if (!GamePad[PlayerIndex.One].Current.Equals(GamePad[PlayerIndex.One].Previous)) {
				LastInputUtc = DateTime.UtcNow;
			}

			GamePad[PlayerIndex.Two].Update();
			if (!GamePad[PlayerIndex.Two].Current.Equals(GamePad[PlayerIndex.Two].Previous)) {
				LastInputUtc = DateTime.UtcNow;
			}

			GamePad[PlayerIndex.Three].Update();
			if (!GamePad[PlayerIndex.Three].Current.Equals(GamePad[PlayerIndex.Three].Previous)) {
				LastInputUtc = DateTime.UtcNow;
			}

			GamePad[PlayerIndex.Four].Update();
			if (!GamePad[PlayerIndex.Four].Current.Equals(GamePad[PlayerIndex.Four].Previous)) {
				LastInputUtc = DateTime.UtcNow;
			}
		}

		private void UpdateMouseUsingGamePad(PlayerIndex pind) {
			if(GamePad[pind].ControlsMouse) {
				var mouse = Mouse.Current;

				var leftStick = GamePad[pind].Current.LeftThumbStick;
				leftStick.X = leftStick.X * -1;

				var rightStick = GamePad[pind].Current.RightThumbStick;
				rightStick.X = rightStick.X * -1;

				var dt = XEL.Xel.DeltaTime;
				// X is negated and then subtracted, so it ends up added: stick X 0.5, MouseSpeed
				// 600 and dt 0.016 move the cursor right by 4.8, truncated to 4 pixels. Y is
				// subtracted directly, so pushing up moves the cursor up the screen.
				var loc = new Point(
					mouse.X - (int)(leftStick.X * GamePad[pind].MouseSpeed * dt), 
					mouse.Y - (int)(leftStick.Y * GamePad[pind].MouseSpeed * dt)
				);

				// Handle scrolling.
				var scrollTotal = rightStick.Y * ControllerScrollSpeed + ControllerTotalMouseScroll;
				// The total is not scaled by dt: a fully pushed stick adds 6 per frame at the
				// default speed.
				ControllerTotalMouseScroll = scrollTotal;

				var scroll = mouse.Scroll;
				scroll += (int)scrollTotal;
				
				if (KeepMouseOnScreen) {
					// Clamping is inclusive, so the cursor may rest exactly on the screen width or
					// height.
					loc.X = (int)MathHelper.Clamp(loc.X, 0, XEL.GUI.GUIManager.ScreenWidth);
					loc.Y = (int)MathHelper.Clamp(loc.Y, 0, XEL.GUI.GUIManager.ScreenHeight);
				}

				// Buttons
				var left = mouse.Left;
				// A or a left-stick click acts as the left button, and B or a right-stick click as
				// the right; a held physical mouse button still counts.
				left |= GamePad[pind].Current.IsDown(Buttons.A);
				left |= GamePad[pind].Current.IsDown(Buttons.LeftStick);
                
                var right = mouse.Right;
				right |= GamePad[pind].Current.IsDown(Buttons.B);
				right |= GamePad[pind].Current.IsDown(Buttons.RightStick);

				// Assigning Current recomputes Delta, and moving the OS cursor there makes the
				// next raw read start from this position.
				Mouse.Current = new MouseInput(loc.X, loc.Y, scroll, left, mouse.Middle, right, mouse.Extra1, mouse.Extra2);
				Mouse.SetMousePositionFromCurrent();
			}
		}

		/// <summary>
		/// Uses the left mouse button to rotate the camera around the world.
		/// </summary>
		public static void ControlCamera(Camera cam) {
			// Being static, this reads the global Xel.Input managers rather than any instance's.
			KeyManager Keyboard = Xel.Input.Keyboard;
			MouseManager Mouse = Xel.Input.Mouse;

			float camSpeedScrollZ = CamControlSpeed;

			if (Mouse.Current.Left) {
				if (Keyboard.Current.Shift) {
					// Scale only in view plane.
					if(Mouse.Delta.X != 0) {
						// Panning moves along the world Right and Up axes, not the camera's own;
						// Forward is saved and reassigned so the view direction stays as it was.
						var forward = cam.Forward;
						cam.Position += (Vector3.Right * (float)Mouse.Delta.X * Xel.DeltaTime * -2.5f);
						cam.Forward = forward;
					}
					if(Mouse.Delta.Y != 0) {
						var forward = cam.Forward;
						cam.Position += (Vector3.Up * (float)Mouse.Delta.Y * Xel.DeltaTime * 2f);
						cam.Forward = forward;
					}
				}
				else {
					if(Mouse.Delta.X != 0) {
						// Horizontal drag rotates position and up about world Z through the
						// origin; Delta.X 10 at dt 0.016 gives about -0.0151 rad. Target is then
						// reset to the origin.
						var lon = Mouse.Delta.X * Xel.DeltaTime * MathHelper.Pi * -0.03f;
						cam.Position = Vector3.Transform( cam.Position, Matrix.CreateRotationZ( lon ) );
						cam.Up = Vector3.Transform( cam.Up, Matrix.CreateRotationZ( lon ) );
                        cam.Target = Vector3.Zero;
					}
					if(Mouse.Delta.Y != 0) {
						var lat = Mouse.Delta.Y * Xel.DeltaTime * MathHelper.Pi * 0.03f;
						// Vertical drag rotates about the axis perpendicular to Up and Forward,
						// tilting the camera over the origin.
						cam.Position = Vector3.Transform(cam.Position, Matrix.CreateFromAxisAngle(Vector3.Normalize(Vector3.Cross(cam.Up, cam.Forward)), lat));
						cam.Up = Vector3.Transform(cam.Up, Matrix.CreateFromAxisAngle(Vector3.Normalize(Vector3.Cross(cam.Up, cam.Forward)), lat));
                        cam.Target = Vector3.Zero;
					}
				}
			}
			
			// The zoom step is 160 × CamControlSpeed, which is 320 by default, and it is halved
			// while Shift is held.
			var sp = 160f * camSpeedScrollZ;
			if (Keyboard.Current.Shift) {
				sp /= 2F;
			}
			
			if (Mouse.Delta.Scroll != 0) {
				var forward = cam.Forward;

				cam.Position += cam.Forward * (float)Mouse.Delta.Scroll * Xel.DeltaTime * sp;
				cam.Forward = forward;
			}

			if (Keyboard.Current[ Keys.Space ]) {
				if (Keyboard.Current[ Keys.Subtract ] || Keyboard.Current[ Keys.Add ]) {
					var forward = cam.Forward;

					// With both keys held, Subtract wins and the camera moves backward.
					if (Keyboard.Current[ Keys.Subtract ]) sp *= -1;

					cam.Position += cam.Forward * Xel.DeltaTime * sp;
					cam.Forward = forward;
				}
			}
		}
	}
}
