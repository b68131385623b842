/*
 * Builds the example game's screen on the shared game thread, ticks the check box and sets the
 * slider to half. It then runs three frames and checks the message's layout and text, plus the
 * colors and sizes that those inputs lead to.
 */
using Microsoft.Xna.Framework;
using XEL.GUI;
using XEL.GUI.Controls;
using Xunit;

namespace XEL.Tests
{
    [Collection("Game")]
    public class ExampleTests
    {
        readonly GameFixture game;
        public ExampleTests(GameFixture game) { this.game = game; }

        [Fact]
        public void ExampleGameBuildsAndLaysOutItsScreen()
        {
            game.Run(() =>
            {
                var screen = Xel.GUI.Screen = game.Game.BuildScreen();
                var box = screen.Find<CheckBox>("$CheckBox");
                var bar = screen.Find<ProgressBarX>("$ProgressBarX");
                box.IsChecked = true;
                screen.Find<SliderX>("$SliderX").Value = 0.5f;
                game.Frames(3);
                Assert.Equal(new Rectangle(20, 20, 300, 24), (Rectangle)game.Game.Message.DisplayRectangle);
                Assert.Equal("Hello from XEL", game.Game.Message.RenderStyle.TextValue);
                Assert.Equal(HSL.Azure, box.RenderStyle.BackColor);
                Assert.Equal(HSL.Azure, bar.RenderStyle.ForeColor);
                // The slider's 0.5 shows up as the bar's fill width of 50 percent, compared to
                // three decimal places.
                Assert.Equal(0.5f, bar.RenderStyle.ForeColorSize.X.Percent, 3);
                Assert.Equal(24f, (float)screen.Find<DropDownMenu>("$DropDownMenu").Items[0].CascadedStyle.Height);
            });
        }
    }
}
