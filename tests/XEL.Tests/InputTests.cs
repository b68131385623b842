/*
 * Drives input by writing Previous and Current mouse and keyboard states straight into the shared
 * managers, then checks how the managers, a focused text box, the camera controller, event tables
 * and asset loading respond. Each GUI step is one Xel.GUI.Update, so a press takes one update with
 * the new state and a release takes another with it gone. Work touching the device runs inside
 * game.Run on the fixture's thread. Static flags and managers a test swaps are put back in finally
 * blocks, so later tests in the shared collection see the usual state.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using XEL.Graphics;
using XEL.GUI;
using XEL.GUI.Controls;
using XEL.Input;
using XEL.IO;
using Xunit;

namespace XEL.Tests
{
    [Collection("Game")]
    public class InputTests
    {
        readonly GameFixture game;
        public InputTests(GameFixture game) { this.game = game; }

        /// <summary>
        /// Builds a mouse state at (x, y) with the given wheel value and left button; every other
        /// button flag is false.
        /// </summary>
        static MouseInput MouseAt(int x, int y, bool left = false, int scroll = 0)
        {
            return new MouseInput(x, y, scroll, left, false, false, false, false);
        }

        /// <summary>
        /// The managers compare this previous/current pair, so setting both fixes what press, held,
        /// release and delta report for the checks that follow.
        /// </summary>
        public static void SetMouse(MouseInput previous, MouseInput current)
        {
            Xel.Input.Mouse.Previous = previous;
            Xel.Input.Mouse.Current = current;
        }

        /// <summary>
        /// Wraps each key array in a KeyInput; an empty array means no keys are down.
        /// </summary>
        public static void SetKeys(Keys[] previous, Keys[] current)
        {
            Xel.Input.Keyboard.Previous = new KeyInput(previous);
            Xel.Input.Keyboard.Current = new KeyInput(current);
        }

        [Fact]
        public void MouseAndKeyboardReportPressHeldReleaseDeltaAndDoubleClick()
        {
            game.Run(() =>
            {
                var mouse = Xel.Input.Mouse;
                // Left goes from up to down between the states, so it reads as pressed. Delta is
                // current minus previous: (15 - 10, 8 - 10) = (5, -2), and scroll is 2 - 0 = 2.
                SetMouse(MouseAt(10, 10), MouseAt(15, 8, true, 2));
                Assert.True(mouse.WasPressed(MouseButtons.Left));
                Assert.Equal(new Point(5, -2), new Point(mouse.Delta.X, mouse.Delta.Y));
                Assert.Equal(2, mouse.Delta.Scroll);
                // The position is the same and the button is down in both states, so it reads as
                // held, with no movement.
                SetMouse(MouseAt(15, 8, true), MouseAt(15, 8, true));
                Assert.True(mouse.WasHeld(MouseButtons.Left));
                Assert.False(mouse.HasMoved);

                SetMouse(MouseAt(15, 8, true), MouseAt(15, 8));
                Assert.True(mouse.WasReleased(MouseButtons.Left));
                // With no earlier left click recorded, the release is not a double click;
                // recording a click at the same spot turns it into one.
                mouse.lastLeftClick = null;
                Assert.False(mouse.DoubleClicked(MouseButtons.Left));
                mouse.lastLeftClick = MouseAt(15, 8);
                Assert.True(mouse.DoubleClicked(MouseButtons.Left));

                var keys = Xel.Input.Keyboard;
                // A key missing before and present now is Start, one present in both is held, and
                // one present before and missing now is End.
                SetKeys(new Keys[0], new[] { Keys.A });
                Assert.Equal(InputChange.Start, keys.GetChangeState(Keys.A));
                SetKeys(new[] { Keys.A }, new[] { Keys.A, Keys.LeftShift });
                Assert.True(keys.WasHeld(Keys.A) && keys.Current.Shift);
                SetKeys(new[] { Keys.A }, new Keys[0]);
                Assert.Equal(InputChange.End, keys.GetChangeState(Keys.A));
            });
        }

        [Fact]
        public void TouchReadsAsMouseAndGamePadStartsUnchanged()
        {
            game.Run(() =>
            {
                // The touch flag is static, so the finally block turns it off again for the other
                // tests.
                TouchInput.IsTouchEnabled = true;
                try
                {
                    // A fresh manager fed from touch reports the last touch X as its own X, with
                    // the left button up.
                    var manager = new MouseManager();
                    manager.Update();
                    Assert.False(manager.Current.Left);
                    Assert.Equal(TouchInput.LastTouchState.X, manager.Current.X);
                }
                finally { TouchInput.IsTouchEnabled = false; }

                // A new pad manager has no earlier state to compare, so button A shows no change.
                var pad = new GamePadManager(PlayerIndex.Two);
                Assert.Equal(InputChange.None, pad.GetChangeState(Buttons.A));
            });
        }

        [Fact]
        public void FocusedTextBoxTypesDeletesCopiesAndPastes()
        {
            game.Run(() =>
            {
                // The box spans (10,10) to (210,40); the first update lays it out, so the click at
                // (20,20) lands inside and focuses it.
                var screen = new Screen();
                var box = new TextBox();
                box.Style.Rectangle = new ScalarRectangle(10, 10, 200, 30);
                screen.Add(box);
                Xel.GUI.Screen = screen;
                Xel.GUI.Update(0.016f);

                SetMouse(MouseAt(20, 20), MouseAt(20, 20, true));
                Xel.GUI.Update(0.016f);
                Assert.True(box.IsFocused);
                SetMouse(MouseAt(20, 20, true), MouseAt(20, 20));

                // Presses in one update and releases in the next, so each typed key is seen once.
                void Press(params Keys[] keys)
                {
                    SetKeys(new Keys[0], keys);
                    Xel.GUI.Update(0.016f);
                    SetKeys(keys, new Keys[0]);
                    Xel.GUI.Update(0.016f);
                }
                // No shift is held, so the letters come out lower case; Back removes the x,
                // leaving hi.
                Press(Keys.H); Press(Keys.I); Press(Keys.X);
                Press(Keys.Back);
                Assert.Equal("hi", box.Text);
                box.Select(1, 1);

                // Control goes down on its own first, so A and C each arrive as a new key while
                // Control is held. The clipboard then holds the whole text hi, not just what
                // Select(1, 1) marked.
                SetKeys(new Keys[0], new[] { Keys.LeftControl });
                Xel.GUI.Update(0.016f);
                foreach (var key in new[] { Keys.A, Keys.C })
                {
                    SetKeys(new[] { Keys.LeftControl }, new[] { Keys.LeftControl, key });
                    Xel.GUI.Update(0.016f);
                    SetKeys(new[] { Keys.LeftControl, key }, new[] { Keys.LeftControl });
                    Xel.GUI.Update(0.016f);
                }
                Assert.Equal("hi", XEL.Input.Clipboard.Get());
                box.CursorToEnd();
                XEL.Input.Clipboard.Set("yo");
                // V is new in this update with Control held, so the clipboard text yo is pasted at
                // the cursor, which is at the end.
                SetKeys(new[] { Keys.LeftControl }, new[] { Keys.LeftControl, Keys.V });
                Xel.GUI.Update(0.016f);
                Assert.Equal("hiyo", box.Text);
                // Clearing all keys keeps Control from staying down for the steps that follow.
                SetKeys(new Keys[0], new Keys[0]);

                // At MaxLength 4 the four-character text is full, so inserting z changes nothing.
                box.MaxLength = 4;
                box.CursorPos = 1;
                box.InsertAtCursor("z");
                Assert.Equal("hiyo", box.Text);

                // A click in a scrolled box keeps the view and puts the cursor under the mouse.
                box.MaxLength = -1;
                // Sixty characters are wider than the box, so moving the cursor to the end scrolls
                // the view right. The render check then finds more than 50 pixels of bright text
                // in the inner area.
                box.Text = new string('m', 60);
                box.CursorToEnd();
                Xel.GUI.Update(0.016f);
                var scroll = (float)box.Style.ScrollX;
                Assert.True(scroll > 0);
                Assert.True(PaintTests.Bright(PaintTests.Render(), new Rectangle(14, 14, 180, 22)).Width > 50);
                // The press comes in one update and the release in the next. Afterwards ScrollX is
                // unchanged and the cursor sits within 12 pixels of x = 100.
                SetMouse(MouseAt(100, 20), MouseAt(100, 20, true));
                Xel.GUI.Update(0.016f);
                SetMouse(MouseAt(100, 20, true), MouseAt(100, 20));
                Xel.GUI.Update(0.016f);
                Assert.Equal(scroll, (float)box.Style.ScrollX);
                Assert.InRange(box.CursorBox.X, 88, 112);

                // DrawSelection is called with FakeGraphicsManager in place of Xel.Graphics, which
                // is put back in finally so other tests keep the real device.
                var graphics = Xel.Graphics;
                Xel.Graphics = new FakeGraphicsManager(game.Game);
                try { box.DrawSelection(); }
                finally { Xel.Graphics = graphics; }
            });
        }

        [Fact]
        public void ControlCameraOrbitsWithTheMouseAndZoomsWithTheWheel()
        {
            game.Run(() =>
            {
                // A fixed frame time of 1/60 second makes the orbit and zoom amounts the same on
                // every run.
                Xel.DeltaTime = 1 / 60f;
                var cam = new Camera();
                cam.Position = new Vector3(0, -10, 0);
                cam.Target = Vector3.Zero;
                cam.Up = Vector3.UnitZ;
                SetKeys(new Keys[0], new Keys[0]);
                // Dragging 30 pixels right with the left button held orbits the camera around the
                // target. It leaves the YZ plane, so X is no longer 0, yet it stays 10 from the
                // origin.
                SetMouse(MouseAt(100, 100, true), MouseAt(130, 100, true));
                InputManager.ControlCamera(cam);
                Assert.NotEqual(0f, cam.Position.X, 3);
                Assert.Equal(10f, cam.Position.Length(), 3);

                // One wheel notch with no button held moves the camera toward the target.
                SetMouse(MouseAt(130, 100, false, 0), MouseAt(130, 100, false, 1));
                InputManager.ControlCamera(cam);
                Assert.True(cam.Position.Length() < 10f);

                // The start point (0, -8, 6) has length sqrt(64 + 36) = 10, and a vertical drag of
                // 30 pixels keeps that distance.
                cam.Position = new Vector3(0, -8, 6);
                cam.Target = Vector3.Zero;
                SetMouse(MouseAt(100, 100, true), MouseAt(100, 130, true));
                InputManager.ControlCamera(cam);
                Assert.Equal(10f, cam.Position.Length(), 3);

                // Shift halves the wheel and the Space+Add zoom alike: two steps of 160/60 each.
                cam.Position = new Vector3(0, -10, 0);
                cam.Up = Vector3.UnitZ;
                cam.Target = Vector3.Zero;
                SetKeys(new Keys[0], new[] { Keys.LeftShift, Keys.Space, Keys.Add });
                SetMouse(MouseAt(130, 100, false, 0), MouseAt(130, 100, false, 1));
                InputManager.ControlCamera(cam);
                // The expected distance works out to 10 - 5.333 ≈ 4.667.
                Assert.Equal(10f - 2 * 160 / 60f, cam.Position.Length(), 3);
                // Keys are cleared so that Shift, Space and Add are not left down for later tests.
                SetKeys(new Keys[0], new Keys[0]);
            });
        }

        [Fact]
        public void EventTableCombinesAfterCreateAndRemove()
        {
            // No device is needed here, so the test does not go through game.Run.
            var table = new EventTable();
            int calls = 0;
            Action<int> handler = n => calls += n;
            table.Create("Hit");
            table.Add("Hit", handler);
            // The total is 2 from the first call, nothing after Remove, then 1 from each of the
            // two added copies: 2 + 1 + 1 = 4.
            table.Invoke("Hit", 2);
            table.Remove("Hit", handler);
            table.Invoke("Hit", 5);
            table.Add("Hit", handler);
            table.Add("Hit", handler);
            table.Invoke("Hit", 1);
            Assert.Equal(4, calls);

            var events = new ControlEvents();
            // OnFocus is hooked after Create and fires when FOCUS is invoked, even with a null
            // control.
            events.Create(ControlEvents.FOCUS);
            events.OnFocus += c => calls = 10;
            events.Invoke(ControlEvents.FOCUS, (Control)null);
            Assert.Equal(10, calls);
        }

        [Fact]
        public void AssetsLoadFromContentFoldersCachesAndFontLookups()
        {
            game.Run(() =>
            {
                var content = game.Game.Content;
                // Copies a compiled font into a nested folder under the content root; overwrite is
                // on so a rerun does not fail on the existing file.
                var folder = Path.Combine(AppContext.BaseDirectory, content.RootDirectory, "TestFonts", "Sub");
                Directory.CreateDirectory(folder);
                File.Copy(Path.Combine(AppContext.BaseDirectory, content.RootDirectory, "SpriteFont1.xnb"), Path.Combine(folder, "Small.xnb"), true);
                // Keys are paths relative to the folder, with forward slashes and no extension;
                // here the only key is Sub/Small.
                var loaded = content.LoadAllRelPath<SpriteFont>("TestFonts");
                Assert.Equal(new[] { "Sub/Small" }, loaded.Keys);

                // A TextureSource created by name hands back the same texture that the shared
                // cache holds. Giving it a new AssetName loads and caches the other asset.
                var texture = new TextureSource("Red");
                Assert.Equal(4, texture.Texture.Width);
                Assert.Same(Xel.Assets.Sprites["Red"], texture.Texture);
                Assert.Same(Xel.Assets.Sprites["Red"], Xel.Assets.Get<Texture2D>("Red"));
                var root = Path.Combine(AppContext.BaseDirectory, content.RootDirectory);
                File.Copy(Path.Combine(root, "Red.xnb"), Path.Combine(root, "Red2.xnb"), true);
                texture.AssetName = "Red2";
                Assert.NotSame(Xel.Assets.Sprites["Red"], texture.Texture);
                Assert.Same(Xel.Assets.Sprites["Red2"], texture.Texture);

                var assets = Xel.Assets;
                // A separate AssetManager gets its own ContentManager. Its Unload leaves the
                // texture loaded through it undisposed, and the shared manager is restored
                // afterward.
                Xel.Assets = new AssetManager(new ContentManager(content.ServiceProvider, content.RootDirectory));
                try
                {
                    var own = new TextureSource("Red");
                    Assert.False(own.Texture.IsDisposed);
                    Xel.Assets.Unload();
                    Assert.False(own.Texture.IsDisposed);
                }
                finally { Xel.Assets = assets; }

                var fonts = Xel.Assets.Fonts;
                var small = loaded["Sub/Small"];
                // The key joins name, style and size as Small/Bold/10. Get and a FontDescriptor
                // both find it, and an unregistered size 11 falls back to DefaultFont.
                fonts["Small/Bold/10"] = small;
                Assert.Same(small, fonts.Get("Small", 10, FontStyle.Bold));
                Assert.Same(small, fonts[new FontDescriptor("Small", 10, FontStyle.Bold)]);
                Assert.Same(Xel.Assets.DefaultFont, fonts.Get("Small", 11, FontStyle.Bold));
                Assert.NotNull(Xel.Assets.DefaultFont);
            });
        }
    }
}
