/*
 * Renders GUI screens to an off-screen target and checks pixels for borders, padding, back colors,
 * gradients, turned images, text bounds, scrolling, canvas callbacks, performance timers and the
 * debug inspector. Render is the shared path: it updates and paints the GUI, draws into a target
 * cleared to black and returns pixels indexed [x, y]. Near compares colors loosely and Bright
 * finds the bounding box of light pixels, so checks hold despite filtering and font rendering.
 * Tests place their controls through StyleTests.Show, which makes a fresh 1000 by 800 screen
 * current.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XEL.Graphics;
using XEL.GUI;
using XEL.GUI.Controls;
using XEL.GUI.Debug;
using Xunit;

namespace XEL.Tests
{
    [Collection("Game")]
    public class PaintTests
    {
        readonly GameFixture game;
        public PaintTests(GameFixture game) { this.game = game; }

        /// <summary>
        /// Updates, paints and draws the GUI into a render target the size of the back buffer and
        /// reads its pixels back.
        /// </summary>
        public static Color[,] Render()
        {
            var device = Xel.Graphics.Device;
            Xel.GUI.Update(0.016f);
            Xel.GUI.Update(0.016f);
            Xel.GUI.Paint();
            // The target matches the back buffer size, so pixel coordinates equal screen
            // coordinates.
            int w = device.PresentationParameters.BackBufferWidth, h = device.PresentationParameters.BackBufferHeight;
            using (var target = new RenderTarget2D(device, w, h))
            {
                device.SetRenderTarget(target);
                device.Clear(Color.Black);
                Xel.GUI.Draw();
                device.SetRenderTarget(null);
                var data = new Color[w * h];
                target.GetData(data);
                // GetData fills rows one after another, so index i maps to x = i % w and y = i /
                // w. With w = 800, i = 801 gives (1, 1).
                var pixels = new Color[w, h];
                for (int i = 0; i < data.Length; i++)
                    pixels[i % w, i / w] = data[i];
                return pixels;
            }
        }

        public static bool Near(Color a, Color b)
        {
            // Each channel must differ by less than 40, so Color(230, 20, 10) still counts as near
            // red.
            return Math.Abs(a.R - b.R) < 40 && Math.Abs(a.G - b.G) < 40 && Math.Abs(a.B - b.B) < 40;
        }

        public static Rectangle Bright(Color[,] pixels, Rectangle area)
        {
            // The edges start inverted so the first bright pixel sets all four; if no pixel is
            // bright, right stays -1 and Empty is returned.
            int left = int.MaxValue, top = int.MaxValue, right = -1, bottom = -1;
            // A pixel counts as bright when red and green are both above 128, so white or yellow
            // text counts while pure red, blue or green fills do not.
            for (int x = area.Left; x < area.Right; x++)
                for (int y = area.Top; y < area.Bottom; y++)
                    if (pixels[x, y].R > 128 && pixels[x, y].G > 128)
                    {
                        left = Math.Min(left, x); right = Math.Max(right, x);
                        top = Math.Min(top, y); bottom = Math.Max(bottom, y);
                    }
            // Edges are inclusive, hence the + 1: a single bright pixel gives a 1 by 1 box.
            return right < 0 ? Rectangle.Empty : new Rectangle(left, top, right - left + 1, bottom - top + 1);
        }

        [Fact]
        public void PaddedBorderedLabelDrawsEachLayerInItsOwnBox()
        {
            game.Run(() =>
            {
                // The label's box runs from (20,20) to (320,100). The 4-pixel border covers x 20
                // to 23, so (21, 60) is red, and (30, 30) lies just inside the border on the blue
                // back color.
                var label = new Label { Text = "Hi" };
                label.Style.Rectangle = new ScalarRectangle(20, 20, 300, 80);
                label.Style.Padding = 20;
                label.Style.Border = new Border(4, HSL.Red);
                label.Style.BackColor = HSL.Blue;
                var divider = new Control();
                // Only the right edge of this 50-pixel control has a border, 5 pixels wide from x
                // 445 to 449. So (447, 40) is green and (420, 40) is not.
                divider.Style.Rectangle = new ScalarRectangle(400, 20, 50, 50);
                divider.Style.BorderRight = new BorderEdge(5, HSL.Green);
                StyleTests.Show(label, divider);
                var pixels = Render();

                Assert.True(Near(Color.Red, pixels[21, 60]));
                Assert.True(Near(Color.Blue, pixels[30, 30]));
                // Border plus padding is 24 on each side, leaving x 44 to 296 and y 44 to 76: the
                // box the text must fit in.
                var text = Bright(pixels, new Rectangle(25, 25, 290, 70));
                Assert.True(new Rectangle(44, 44, 252, 32).Contains(text));
                Assert.InRange(text.Width, 8, 30);
                Assert.True(Near(Color.Lime, pixels[447, 40]));
                Assert.False(Near(Color.Lime, pixels[420, 40]));

                // Hiding only the back color layer removes the blue at (30, 30) on the next
                // render.
                label.Painting[Style.BACK_COLOR].Visible = false;
                Assert.False(Near(Color.Blue, Render()[30, 30]));
            });
        }

        [Fact]
        public void RadialGradientAndBackImageDrawWithTheirDefaultsAndAngle()
        {
            game.Run(() =>
            {
                var radial = new Control();
                radial.Style.Rectangle = new ScalarRectangle(20, 20, 100, 100);
                // From the centre at (70, 70), the radial gradient starts red and reaches blue
                // near the top edge at (70, 22).
                radial.Style.BackGradient = new GradientStyle(new Gradient(HSL.Red, HSL.Blue), 0, GradientType.Radial);
                var image = new Control();
                image.Style.Rectangle = new ScalarRectangle(200, 20, 100, 100);
                // With no size or position set, the image fills the whole box, corner (205, 25)
                // included.
                image.Style.BackImageTexture = Xel.Assets.Load<Texture2D>("Red");
                var turned = new Control();
                turned.Style.Rectangle = new ScalarRectangle(400, 20, 100, 100);
                turned.Style.BackImageTexture = Xel.Assets.Load<Texture2D>("Red");
                // The image is 80 by 20 pixels centred on (450, 70), then turned 90 degrees into
                // 20 wide by 80 tall: x 440 to 460, y 30 to 110. So (450, 35) is red, while (415,
                // 70), which the unturned image would cover, is not.
                turned.Style.BackImageSize = new Scalar2(Scalar.Pct(0.8f), Scalar.Pct(0.2f));
                turned.Style.BackImagePosition = Scalar._50;
                turned.Style.BackImageAngle = 90;
                StyleTests.Show(radial, image, turned);
                var pixels = Render();

                Assert.True(Near(Color.Red, pixels[70, 70]));
                Assert.True(Near(Color.Blue, pixels[70, 22]));
                Assert.True(Near(Color.Red, pixels[250, 70]) && Near(Color.Red, pixels[205, 25]));
                Assert.True(Near(Color.Red, pixels[450, 35]));
                Assert.False(Near(Color.Red, pixels[415, 70]));
            });
        }

        [Fact]
        public void CopiedLayersKeepTheirBoundsAndWrappedTextStartsWithAWord()
        {
            game.Run(() =>
            {
                var label = new Label { Text = "Copied" };
                label.Style.Rectangle = new ScalarRectangle(20, 20, 100, 30);
                label.Style.Padding = 5;
                StyleTests.Show(label);
                var layer = label.Painting.Get<XEL.GUI.Layers.TextLayer>();
                // A new PaintLayerStack built from the layers gives copies that keep bounds,
                // visibility and draw order, and Copy also keeps Offset.
                var copy = new XEL.GUI.Layers.PaintLayerStack(label.Painting.Layers).Get<XEL.GUI.Layers.TextLayer>();
                // Inside a 100 by 30 label with padding 5, the text layer's bounds are (5, 5, 90,
                // 20), relative to the control.
                Assert.Equal(new Rectangle(5, 5, 90, 20), layer.CurrentBounds);
                Assert.Equal(layer.CurrentBounds, copy.CurrentBounds);
                Assert.True(copy.Visible);
                Assert.Equal(layer.DrawOrder, copy.DrawOrder);
                layer.Offset = new Vector2(3, 4);
                Assert.Equal(layer.Offset, ((XEL.GUI.Layers.TextLayer)layer.Copy()).Offset);

                // A single word longer than the width is not split, and \r\n line breaks become
                // \n.
                var wrapped = XEL.GUI.Layers.TextLayer.WrapText(Xel.Assets.DefaultFont, "Extraordinarily long", 20f);
                Assert.StartsWith("Extraordinarily", wrapped);
                Assert.Equal("a b\nc d", XEL.GUI.Layers.TextLayer.WrapText(Xel.Assets.DefaultFont, "a b\r\nc d", 500f));
            });
        }

        [Fact]
        public void ScrollingInXMovesTheTextLeft()
        {
            game.Run(() =>
            {
                // Each call builds a fresh right-aligned label and screen, so the two renders
                // differ only in ScrollX. A scroll of 50 moves the text's right edge 50 pixels
                // left.
                Rectangle TextAt(float scroll)
                {
                    var label = new Label { Text = "Scrolled" };
                    label.Style.Rectangle = new ScalarRectangle(20, 20, 300, 40);
                    label.Style.TextAlign = HorizontalAlign.Right;
                    label.Style.ScrollX = scroll;
                    StyleTests.Show(label);
                    return Bright(Render(), new Rectangle(20, 20, 300, 40));
                }
                Assert.Equal(TextAt(0).Right - 50, TextAt(50).Right);
            });
        }

        [Fact]
        public void CanvasDrawsItsCallbackInsideItsArea()
        {
            game.Run(() =>
            {
                var canvas = new Canvas();
                canvas.Style.Rectangle = new ScalarRectangle(100, 100, 100, 100);
                // The quad is scaled by 100 and drawn with the canvas's view and projection. It
                // shows lime at the centre and 2 pixels in from the corner, but not at x = 90
                // outside the canvas.
                canvas.DrawAction += (world, view, projection) => Draw3D.Quad(Color.Lime, Matrix.CreateScale(100), view, projection);
                StyleTests.Show(canvas);
                var pixels = Render();
                Assert.True(Near(Color.Lime, pixels[150, 150]));
                Assert.True(Near(Color.Lime, pixels[102, 102]));
                Assert.False(Near(Color.Lime, pixels[90, 150]));

                int draws = 0;
                canvas.DrawAction += (world, view, projection) => draws++;
                // A zero-width area skips the callbacks, so the counter stays 0.
                canvas.ViewLayer.DrawLayer(new Rectangle(0, 0, 0, 50));
                Assert.Equal(0, draws);
            });
        }

        [Fact]
        public void PerformanceOverlayTimesTheGui()
        {
            game.Run(() =>
            {
                StyleTests.Show(new Label { Text = "x" });
                Render();
                // A plain render leaves time on both the UpdateGUI and DrawGUI timers.
                Assert.True(((SpeedMonitor)Xel.GUI.Performance.monitors["UpdateGUI"]).Timer.ElapsedTicks > 0);
                Assert.True(((SpeedMonitor)Xel.GUI.Performance.monitors["DrawGUI"]).Timer.ElapsedTicks > 0);
                // The flag is shared, so finally turns it off again for the other tests.
                Xel.GUI.ShowPerformance = true;
                try { Render(); }
                finally { Xel.GUI.ShowPerformance = false; }
                Assert.Equal(0, ((SpeedMonitor)Xel.GUI.Performance.monitors["DrawGUI"]).Timer.ElapsedTicks);
            });
        }

        [Fact]
        public void InspectorFindsControlsAndListsTheirThemeEntries()
        {
            game.Run(() =>
            {
                var target = new Button { Name = "target" };
                target.Style.Rectangle = new ScalarRectangle(750, 10, 40, 20);
                var screen = StyleTests.Show(target);
                var entry = new StyleDefinition(new Style { BackColor = HSL.Green }, "#target");
                screen.Theme.Add(entry);
                var inspector = new ControlDebugWindow();
                screen.Add(inspector);
                Xel.GUI.Update(0.016f);

                // A search for #target finds the one button, ConductSearch makes it the active
                // control, and the theme entry is listed among its attachments.
                Assert.Equal(new List<Control> { target }, inspector.GetSearchResults("#target"));
                inspector.ConductSearch("#target");
                Assert.Same(target, inspector.ActiveControl);
                Assert.Contains(entry, StyleAttachments.Get(target));
                // The matched-styles area holds one block more than the attachment count. After
                // the attachments are removed and the target is selected again, one block remains.
                var blocks = ControlSelector.Parse(".debug-matched-styles").Filter(inspector);
                Assert.Equal(1 + StyleAttachments.Get(target).Count, blocks.Count);
                StyleAttachments.Remove(target);
                inspector.SelectTarget(target);
                Assert.Single(ControlSelector.Parse(".debug-matched-styles").Filter(inspector));
                StyleAttachments.Active = false;
            });
        }
    }
}
