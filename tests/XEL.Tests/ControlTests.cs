/*
 * Drives GUI controls through fake mouse input inside the shared game fixture and checks the
 * events and state that result. Each Step hands a previous and a current MouseInput to
 * InputTests.SetMouse and then runs one GUI update. Click and Drag are sequences of these steps,
 * so a test only needs screen coordinates. Most tests begin with StyleTests.Show and place their
 * controls with Place. They then run an update so that the rectangles exist before any clicks are
 * aimed at them.
 */
using Microsoft.Xna.Framework;
using XEL.GUI;
using XEL.GUI.Controls;
using XEL.Input;
using Xunit;

namespace XEL.Tests
{
    /// <summary>
    /// The class adds nothing and exists only as a third type, so the history test can tell each
    /// screen apart by its type.
    /// </summary>
    public class OtherScreen : SizedScreen { }

    /// <summary>
    /// xUnit runs every test in the "Game" collection one after another and shares one GameFixture
    /// between them. This matters because all these tests change global Xel state.
    /// </summary>
    [Collection("Game")]
    public class ControlTests
    {
        readonly GameFixture game;
        public ControlTests(GameFixture game) { this.game = game; }

        /// <summary>
        /// The first five arguments are x, y, scroll value, left button and middle button. The
        /// remaining three are always false here.
        /// </summary>
        static MouseInput M(Point p, bool left = false, bool middle = false, int scroll = 0)
        {
            return new MouseInput(p.X, p.Y, scroll, left, middle, false, false, false);
        }

        /// <summary>
        /// One Step is one frame. Passing the previous state along with the current one lets the
        /// GUI see a button change between frames, and 0.016 seconds is roughly one frame at 60 per
        /// second.
        /// </summary>
        static void Step(MouseInput previous, MouseInput current)
        {
            InputTests.SetMouse(previous, current);
            Xel.GUI.Update(0.016f);
        }

        public static void Click(Point p)
        {
            // The mouse's record of its last left click is reset so that each Click starts from
            // the same state, whatever test ran before.
            Xel.Input.Mouse.lastLeftClick = null;
            // The three frames are: press (up then down), release (down then up), and a still
            // frame with the button up in both. The still frame leaves the next Step starting from
            // a released button.
            Step(M(p), M(p, true));
            Step(M(p, true), M(p));
            Step(M(p), M(p));
        }

        public static void Click(Control c)
        {
            // The centre of ClipRectangle is only meaningful after the control has been laid out,
            // which is why tests run Xel.GUI.Update before clicking.
            Click(((Rectangle)c.ClipRectangle).Center);
        }

        static void Drag(Point from, Point to)
        {
            // The mouse is pressed, moved 2 pixels while held, moved to the target while still
            // held, and then released there.
            Step(M(from), M(from, true));
            Step(M(from, true), M(from + new Point(2, 0), true));
            Step(M(from + new Point(2, 0), true), M(to, true));
            Step(M(to, true), M(to));
        }

        /// <summary>
        /// This version returns Control, so the tests cast the result to the control type they
        /// placed.
        /// </summary>
        static Control Place(Control parent, Control c, int x, int y, int w, int h)
        {
            c.Style.Rectangle = new ScalarRectangle(x, y, w, h);
            parent.Add(c);
            return c;
        }

        [Fact]
        public void ButtonClickRaisesItsOwnGlobalAndMiddleEvents()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                var button = Place(screen, new Button { Text = "Go" }, 10, 10, 100, 30);
                Xel.GUI.Update(0.016f);
                int clicks = 0, global = 0, middle = 0;
                button.Events.OnLeftClick += c => clicks++;
                button.Events.OnMiddleClick += c => middle++;
                // Global events are replaced with a fresh ControlEvents and set back to null in
                // the finally block, so later tests on the shared GUI do not count into this
                // handler.
                Xel.GUI.GlobalEvents = new ControlEvents();
                Xel.GUI.GlobalEvents.OnLeftClick += c => { if (c == button) global++; };
                try
                {
                    Click(button);
                    var p = new Point(20, 20);
                    // (20, 20) lies inside the button's rectangle of 10, 10, 100, 30, so the
                    // middle press and release reach the button.
                    Step(M(p), M(p, false, true));
                    Step(M(p, false, true), M(p));
                }
                finally { Xel.GUI.GlobalEvents = null; }
                Assert.Equal(1, clicks);
                // A single left click raises both the button's own OnLeftClick and the global one,
                // once each.
                Assert.Equal(1, global);
                Assert.Equal(1, middle);
            });
        }

        [Fact]
        public void ToggleRadioAndCheckBoxCheck()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                var r1 = (RadioButton)Place(screen, new RadioButton(), 10, 10, 20, 20);
                var r2 = (RadioButton)Place(screen, new RadioButton(), 40, 10, 20, 20);
                var box = (CheckBox)Place(screen, new CheckBox(), 70, 10, 20, 20);
                Xel.GUI.Update(0.016f);
                Click(r1);
                Assert.True(r1.IsChecked);
                Click(r2);
                // Clicking the checked radio button a second time leaves it checked. Checking r2
                // clears r1.
                Click(r2);
                Assert.True(r2.IsChecked && !r1.IsChecked);
                Click(box);
                Assert.True(box.IsChecked);
                // Unlike a radio button, the check box turns off when it is clicked again.
                Click(box);
                Assert.False(box.IsChecked);
            });
        }

        [Fact]
        public void SliderDragAndTrackClickSetItsValueAndTheBarShowsIt()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                var slider = (SliderX)Place(screen, new SliderX(), 100, 100, 206, 30);
                var bar = (ProgressBarX)Place(screen, new ProgressBarX(), 100, 200, 200, 20);
                Xel.GUI.Update(0.016f);
                Xel.GUI.Update(0.016f);
                var grip = ((Rectangle)slider.Grip.DisplayRectangle).Center;
                // The grip's centre is taken from its DisplayRectangle after two updates and then
                // dragged 50 pixels to the right. With the slider's default range the value lands
                // between 0.2 and 0.4.
                Drag(grip, grip + new Point(50, 0));
                Assert.InRange(slider.Value, 0.2f, 0.4f);

                // The point is 3 + 150 pixels past the slider's left edge. If 200 of the 206
                // pixels are travel, 150 of them gives 0.75, which is inside the asserted range.
                Click(new Point(100 + 3 + 150, 115));
                Assert.InRange(slider.Value, 0.7f, 0.8f);

                bar.Value = slider.Value;
                Xel.GUI.Update(0.016f);
                // The bar shows its value as the percentage part of ForeColorSize.X, and the test
                // checks that it matches the slider's value to three decimals.
                Assert.Equal(slider.Value, bar.RenderStyle.ForeColorSize.X.Percent, 3);

                // The range is set to 10–20 before the value. The mid value of 15 should then put
                // the grip near the centre of 100..306, that is x 203, which the 200–206 range
                // allows for.
                slider.MaxValue = 20; slider.MinValue = 10; slider.Value = 15;
                Xel.GUI.Update(0.016f);
                Xel.GUI.Update(0.016f);
                Assert.InRange(((Rectangle)slider.Grip.DisplayRectangle).Center.X, 200, 206);
                Click(new Point(101, 115));
                // Clicking at x 101, at the far left of the track, gives the minimum value in the
                // slider's own units: 10, not 0.
                Assert.Equal(10f, slider.Value);
            });
        }

        [Fact]
        public void ListViewSelectsAnItemAndScrollsWithTheWheel()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                var list = (ListView)Place(screen, new ListView(), 300, 300, 200, 100);
                list.Style.OverflowY = OverflowMode.Scroll;
                list.Style.SelectionMode = SelectionMode.Single;
                list.SetItemHeight(24);
                for (int i = 0; i < 10; i++)
                    list.AddItem("Item " + i);
                Xel.GUI.Update(0.016f);
                Xel.GUI.Update(0.016f);
                Control selected = null;
                list.Items[1].Events.OnSelect += c => selected = c;
                // The list starts at y 300 and each item is 24 high, so y 330 falls 30 pixels
                // down, inside the second item (24–48), which is index 1.
                Click(new Point(350, 330));
                Assert.Same(list.Items[1], selected);
                Assert.Equal(new[] { list.Items[1] }, list.SelectedChildren);

                var p = new Point(350, 330);
                // A single frame with a scroll value of -1 moves ScrollY to 20.
                Step(M(p), M(p, false, false, -1));
                Assert.Equal(20f, list.Style.ScrollY);
            });
        }

        [Fact]
        public void DropDownMenuOpensAndPicks()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                var menu = (DropDownMenu)Place(screen, new DropDownMenu { Text = "Pick" }, 10, 10, 120, 24);
                menu.SetItemHeight(20);
                menu.AddItem("Red");
                var green = menu.AddItem("Green");
                Xel.GUI.Update(0.016f);
                // Clicking the closed menu expands it.
                Click(menu);
                Assert.True(menu.Expanded);
                // An update runs after opening and before green is clicked, since Click aims at
                // green's ClipRectangle.
                Xel.GUI.Update(0.016f);
                Click(green);
                Assert.Equal(new[] { green }, menu.Selected);
                // Picking an item both selects it and closes the menu.
                Assert.False(menu.Expanded);
            });
        }

        [Fact]
        public void WindowDragsWithItsChildrenComesToFrontAndCloses()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                var back = (Window)Place(screen, new Window(), 100, 100, 200, 150);
                var front = (Window)Place(screen, new Window(), 400, 100, 200, 150);
                var label = Place(back, new Label { Text = "in" }, 10, 40, 50, 20);
                back.Title = "Old";
                back.UseTitleBar = false;
                // The title set while UseTitleBar is off is the one that remains once the bar is
                // turned back on.
                back.Title = "Back";
                back.UseTitleBar = true;
                Assert.Equal("Back", back.Title);
                Xel.GUI.Update(0.016f);
                Xel.GUI.Update(0.016f);
                var labelBefore = (Rectangle)label.DisplayRectangle;

                // The press at (150, 110) is 10 pixels below the window's top edge. The mouse
                // travels (22, 5) in all, but the window moves by (20, 5), so the first 2-pixel
                // step of Drag is not added to the window's position.
                Drag(new Point(150, 110), new Point(172, 115));
                Xel.GUI.Update(0.016f);
                Assert.Equal(new Point(120, 105), ((Rectangle)back.DisplayRectangle).Location);
                // The child label moves by the same offset as its window.
                Assert.Equal(labelBefore.Location + new Point(20, 5), ((Rectangle)label.DisplayRectangle).Location);
                // Dragging a window makes it the last child of the screen.
                Assert.Same(back, screen.Children[screen.Children.Count - 1]);

                // The exit button removes the window from its parent, leaving only the other
                // window on the screen.
                Click(back.ExitButton);
                Assert.Null(back.Parent);
                Assert.Equal(new[] { (Control)front }, screen.Children);
            });
        }

        [Fact]
        public void DialogsSetTheirResponseAndClose()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                // The local helper runs two updates so the dialog's buttons have rectangles. It
                // then finds the button whose label text matches, clicks it, and checks that the
                // dialog has removed itself from the screen.
                DialogWindow Answer(DialogWindow dialog, string button)
                {
                    Xel.GUI.Update(0.016f);
                    Xel.GUI.Update(0.016f);
                    Click(ControlSelector.Parse("$Button").Filter(dialog.ButtonArea).First(b => ((Label)b).Text == button));
                    Assert.Null(dialog.Parent);
                    return dialog;
                }
                Assert.True(Answer(DialogWindow.Alert(screen, "A", "Note", 300, 200), "OK").ResponseBool);
                Assert.False(Answer(DialogWindow.YesNo(screen, "Q", "Sure?", 300, 200), "No").ResponseBool);
                var prompt = DialogWindow.Prompt(screen, "P", "Name?", 300, 200);
                // A prompt gives focus to its text box as soon as it is created.
                Assert.True(prompt.PromptBox.IsFocused);
                Assert.Equal("Cancel", Answer(prompt, "Cancel").Response);
                // All three dialogs have closed, so the screen is back to having no children.
                Assert.Empty(screen.Children);
            });
        }

        [Fact]
        public void ScreenHistoryGoesBack()
        {
            game.Run(() =>
            {
                Xel.GUI.Screen = new Screen();
                Xel.GUI.History.Clear();
                // Each assignment to Screen pushes the screen it replaces. After Clear, the
                // history holds the plain Screen and then the SizedScreen.
                Xel.GUI.Screen = new SizedScreen();
                Xel.GUI.Screen = new OtherScreen();
                // Back returns to the last screen in the history and does not push the one it
                // leaves, so two calls empty the history.
                Xel.GUI.Back();
                Assert.IsType<SizedScreen>(Xel.GUI.Screen);
                Xel.GUI.Back();
                Assert.IsType<Screen>(Xel.GUI.Screen);
                Assert.Empty(Xel.GUI.History);
                // With the history empty, index 99 is out of range.
                Assert.Throws<ArgumentOutOfRangeException>(() => Xel.GUI.GoToHistory(99));
            });
        }

        [Fact]
        public void DragAndDropReachesTheControlUnderTheMouse()
        {
            game.Run(() =>
            {
                var screen = StyleTests.Show();
                var source = Place(screen, new Control(), 10, 10, 40, 40);
                source.Draggable = true;
                var target = Place(screen, new Control(), 200, 10, 100, 100);
                Xel.GUI.Update(0.016f);
                Control caught = null;
                bool dropped = false;
                target.Events.OnCatchDrop += c => caught = c;
                source.Events.OnDrop += c => dropped = true;
                // The press starts inside the draggable source (10..50) and the release happens
                // over the target (200..300). The target receives the source through OnCatchDrop,
                // and the source gets OnDrop.
                Drag(new Point(20, 20), new Point(250, 50));
                Assert.Same(source, caught);
                Assert.True(dropped);
            });
        }
    }
}
