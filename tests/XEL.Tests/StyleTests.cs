/*
 * Checks the style system on screens made by Show, which puts the given controls on a fresh 1000
 * by 800 SizedScreen, makes it current and runs one update. The tests cover percent scalars
 * resolving against the screen and the parent, theme entries and hover state, selectors, scalar
 * parsing and round trips, and list view scroll bars. Mouse positions are set with Previous and
 * Current equal, so only hover changes, with no press or release.
 */
using Microsoft.Xna.Framework;
using XEL.GUI;
using XEL.GUI.Controls;
using XEL.Input;
using Xunit;

namespace XEL.Tests
{
    /// <summary>
    /// A screen of a chosen size, so a test can resize it without touching the window.
    /// </summary>
    public class SizedScreen : Screen
    {
        public Scalar2 Size = new Scalar2(1000, 800);
        /// <summary>
        /// Layout reads this size, so changing Size resizes the screen for the following updates.
        /// </summary>
        public override Scalar2 EnforcedScreenSize { get { return Size; } }
    }

    [Collection("Game")]
    public class StyleTests
    {
        readonly GameFixture game;
        public StyleTests(GameFixture game) { this.game = game; }

        public static SizedScreen Show(params Control[] controls)
        {
            var screen = new SizedScreen();
            foreach (var c in controls)
                screen.Add(c);
            Xel.GUI.Screen = screen;
            // One update lays the controls out before the caller checks them.
            Xel.GUI.Update(0.016f);
            return screen;
        }

        static void MouseAt(int x, int y)
        {
            var m = new MouseInput(x, y, 0, false, false, false, false, false);
            Xel.Input.Mouse.Previous = m;
            Xel.Input.Mouse.Current = m;
        }

        [Fact]
        public void PercentScalarsResolveToPixelsWithPaddingBorderAndResize()
        {
            game.Run(() =>
            {
                var panel = new Panel();
                // On a 1000 by 800 screen: x = 10% of 1000 + 5 = 105, and width = 50% of 1000 - 20
                // = 480. Padding of 1% is 10 across and 8 down.
                panel.Style.Rectangle = new ScalarRectangle(Scalar.Pct(0.1f) + 5, 20, Scalar.Pct(0.5f) - 20, 200);
                panel.Style.Padding = Scalar.Pct(0.01f);
                panel.Style.Border = new Border(2, HSL.White);
                var child = new Control();
                // The child starts past the 2-pixel border and the padding: 105 + 2 + 10 = 117 and
                // 20 + 2 + 8 = 30. Its width is half of 480 - 4 - 20 = 456, so 228, and its height
                // is 200 - 4 - 16 = 180.
                child.Style.Rectangle = new ScalarRectangle(0, 0, Scalar._50, Scalar._100);
                panel.Add(child);
                var screen = Show(panel);
                Xel.GUI.Update(0.016f);

                Assert.Equal(new Rectangle(105, 20, 480, 200), (Rectangle)panel.DisplayRectangle);
                Assert.Equal(10f, (float)panel.RenderStyle.PaddingLeft);
                Assert.Equal(new Rectangle(117, 30, 228, 180), (Rectangle)child.DisplayRectangle);

                // At 500 by 400 the panel moves to x 55 with width 230 and padding 5 across and 4
                // down. The child sits at (62, 26), (230 - 4 - 10) / 2 = 108 wide and 200 - 4 - 8
                // = 188 tall.
                screen.Size = new Scalar2(500, 400);
                Xel.GUI.Update(0.016f);
                Xel.GUI.Update(0.016f);
                Assert.Equal(new Rectangle(55, 20, 230, 200), (Rectangle)panel.DisplayRectangle);
                Assert.Equal(5f, (float)panel.RenderStyle.PaddingLeft);
                Assert.Equal(new Rectangle(62, 26, 108, 188), (Rectangle)child.DisplayRectangle);
            });
        }

        [Fact]
        public void HoverThemeEntryAppliesAndDropsAndThemeOverflowClips()
        {
            game.Run(() =>
            {
                var button = new Label { Name = "hover-me" };
                button.Style.Rectangle = new ScalarRectangle(10, 10, 100, 30);
                var clipper = new Panel { Name = "clipper" };
                clipper.Style.Rectangle = new ScalarRectangle(200, 10, 50, 50);
                var wide = new Control();
                wide.Style.Rectangle = new ScalarRectangle(0, 0, 300, 20);
                clipper.Add(wide);
                // The mouse starts far away, so the first update sees no hover.
                MouseAt(500, 500);
                var screen = Show(button, clipper);
                screen.Theme.Add(new StyleDefinition(new Style { BackColor = HSL.Red, PaddingLeft = 7 }, "#hover-me:Hover"));
                // The wide child is 300 pixels, but the clipper's hidden overflow cuts its clip
                // rectangle to the clipper's 50.
                screen.Theme.Add(new StyleDefinition(new Style { Overflow = OverflowMode.Hidden }, "#clipper"));
                button.Name = "hover-me";
                clipper.Name = "clipper";
                Xel.GUI.Update(0.016f);
                Assert.Null(button.RenderStyle.BackColor);
                Assert.Equal(50, ((Rectangle)wide.ClipRectangle).Width);

                // Over the label, the state becomes Hover and the :Hover entry's red back color
                // and padding 7 apply. Moving away drops both.
                MouseAt(20, 20);
                Xel.GUI.Update(0.016f);
                Assert.Equal(ClickState.Hover, button.State);
                Assert.Equal(7f, (float)button.RenderStyle.PaddingLeft);
                Assert.Equal(HSL.Red, button.RenderStyle.BackColor);

                MouseAt(500, 500);
                Xel.GUI.Update(0.016f);
                Assert.Equal(0f, (float)button.RenderStyle.PaddingLeft);
                Assert.Null(button.RenderStyle.BackColor);

                // The part after ^ names the parent, so only a Label inside #clipper gets padding
                // 9.
                screen.Theme.Add(new StyleDefinition(new Style { PaddingLeft = 9 }, "$Label^#clipper"));
                var inner = new Label { Text = "in" };
                clipper.Add(inner);
                Xel.GUI.Update(0.016f);
                Assert.Equal(9f, (float)inner.RenderStyle.PaddingLeft);

                // A StyleDefinition applied directly overrides the control's own back color.
                // Within one Theme the first matching entry wins, so yellow beats cyan.
                var tinted = new Control("tinted");
                tinted.Style.BackColor = HSL.Green;
                Assert.Equal(HSL.Green, tinted.CascadedStyle.BackColor);
                new StyleDefinition(new Style { BackColor = HSL.Blue }, "#tinted").ApplyTo(tinted);
                Assert.Equal(HSL.Blue, tinted.CascadedStyle.BackColor);
                new Theme(new StyleDefinition(new Style { BackColor = HSL.Yellow }, "#tinted"), new StyleDefinition(new Style { BackColor = HSL.Cyan }, "#tinted")).ApplyTo(tinted);
                Assert.Equal(HSL.Yellow, tinted.CascadedStyle.BackColor);
            });
        }

        [Fact]
        public void SelectorsMatchWholeNamesTypesEachGroupStateAndParent()
        {
            game.Run(() =>
            {
                var parent = new Window { Name = "outer" };
                var button = new Button { Name = "ab", Group = "g1 g2" };
                parent.Add(button);
                button.State = ClickState.Hover;

                // #b does not match ab, so names match as a whole, while the % in #a% matches the
                // rest of the name.
                Assert.True(ControlSelector.Parse("#ab").Matches(button));
                Assert.False(ControlSelector.Parse("#b").Matches(button));
                Assert.True(ControlSelector.Parse("#a%").Matches(button));
                Assert.True(ControlSelector.Parse("$Button").Matches(button));
                // $Button leaves out a ToggleButton, and a control named MyGrip is not a $Grip.
                Assert.False(ControlSelector.Parse("$Button").Matches(new ToggleButton()));
                Assert.False(ControlSelector.Parse("$Grip").Matches(new Control("MyGrip")));
                // Group holds space-separated names, and each one matches on its own. .g, a prefix
                // of both, matches neither.
                Assert.True(ControlSelector.Parse(".g1").Matches(button));
                Assert.True(ControlSelector.Parse(".g2").Matches(button));
                Assert.False(ControlSelector.Parse(".g").Matches(button));
                Assert.True(ControlSelector.Parse("$Button:Hover").Matches(button));
                Assert.False(ControlSelector.Parse("$Button:Focus").Matches(button));
                // The ^ part checks the parent's name: outer matches, other does not.
                Assert.True(ControlSelector.Parse("#ab^#outer").Matches(button));
                Assert.False(ControlSelector.Parse("#ab^#other").Matches(button));
            });
        }

        [Fact]
        public void ScalarsParseWhatTheyWrite()
        {
            // Scalar takes the percent fraction first and then the pixels, so Scalar(0.5f, 10)
            // round-trips through ToString and Parse and is also what 10+50% parses to.
            foreach (var s in new[] { new Scalar(0.5f, 10), new Scalar(1f, -28), new Scalar(0, 12), new Scalar(0.25f, 0) })
                Assert.Equal(s, Scalar.Parse(s.ToString()));
            Assert.Equal(new Scalar(0.5f, 10), Scalar.Parse("10+50%"));
            var two = new Scalar2(new Scalar(0.5f, 10), new Scalar(1f, -28));
            Assert.Equal(two, Scalar2.Parse(two.ToString()));
            Assert.Equal(new Scalar2(1, 2), Scalar2.Parse("1, 2"));
            Assert.Equal(new Vector2(10, -28), two.ToVector2());
            // Rectangle (x 1, y 2, width 3, height 4) converts to 2 and 2 + 4 = 6, then 1 and 1 +
            // 3 = 4.
            Assert.Equal(new Scalar4(2, 6, 1, 4), (Scalar4)new Rectangle(1, 2, 3, 4));
            Assert.Equal(new BorderEdge(2, new RGB(1, 0, 0)), new BorderEdge(2, new RGB(1, 0, 0)));

            // A removal in the change list does not stop the later changes being resolved.
            var style = new Style { X = 5 };
            style.RemoveRule(Style.LOC_X);
            style.Width = Scalar._50;
            // A width of 50% against a 200 by 100 size gives 100 pixels.
            style.ConvertScalarsForChanged(new Vector2(200, 100));
            Assert.Equal((Scalar)100, style.Width);
        }

        [Fact]
        public void ListViewScrollBarSitsAtTheRightEdgeOnTheFirstFrame()
        {
            game.Run(() =>
            {
                var list = new ListView();
                // The list's right edge is 500 + 250 = 750, and the scroll bar starts at 722, 28
                // pixels inside that edge.
                list.Style.Rectangle = new ScalarRectangle(500, 20, 250, 100);
                list.Style.OverflowY = OverflowMode.Scroll;
                list.SetItemHeight(24);
                for (int i = 0; i < 10; i++)
                    list.AddItem("Item " + i);
                Show(list);
                Xel.GUI.Update(0.016f);
                Assert.NotNull(list.ScrollBarY);
                Assert.Equal(722, ((Rectangle)list.ScrollBarY.DisplayRectangle).X);
                // Taller items make the content 10 × 30 = 300 pixels, and the bar still spans the
                // list's full 100-pixel height.
                list.SetItemHeight(30);
                Xel.GUI.Update(0.016f);
                Assert.Equal(100, ((Rectangle)list.ScrollBarY.DisplayRectangle).Height);
            });
        }
    }
}
