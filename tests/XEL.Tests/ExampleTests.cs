using Microsoft.Xna.Framework;
using XEL.GUI;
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
                Xel.GUI.Screen = game.Game.BuildScreen();
                game.Frames(3);
                Assert.Equal(new Rectangle(20, 20, 300, 24), (Rectangle)game.Game.Message.DisplayRectangle);
                Assert.Equal("Hello from XEL", game.Game.Message.RenderStyle.TextValue);
            });
        }
    }
}
