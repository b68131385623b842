/*
 * Tests the engine's core: game timing and simulated speed, colour and gradient maths, camera
 * matrices, number and physics helpers, and 2D and 3D drawing. Drawing tests run inside the shared
 * game fixture and render into a texture through Drawn, then sample single pixels with a tolerant
 * comparison. The colour, gradient and maths tests use no device and run directly.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using XEL.Graphics;
using Xunit;

namespace XEL.Tests
{
    [Collection("Game")]
    public class CoreTests
    {
        readonly GameFixture game;
        public CoreTests(GameFixture game) { this.game = game; }

        /// <summary>
        /// Draws into a render target of the given size and reads it back.
        /// </summary>
        static Color[,] Drawn(int w, int h, Action draw)
        {
            // The texture is cleared to black, so any pixel nothing drew on compares equal to
            // Color.Black. The data comes back row by row: with w 100, index 205 is x 5, y 2. The
            // result is indexed as [x, y].
            var device = Xel.Graphics.Device;
            var target = device.DrawToTexture(w, h, Color.Black, draw);
            var data = target.GetData();
            target.Dispose();
            var pixels = new Color[w, h];
            for (int i = 0; i < data.Length; i++)
                pixels[i % w, i / w] = data[i];
            return pixels;
        }

        static void Near(Color expected, Color actual)
        {
            // The comparison allows small differences, and on failure the message shows both
            // colours.
            Assert.True(PaintTests.Near(expected, actual), $"expected {expected}, got {actual}");
        }

        [Fact]
        public void GameTimesItsUpdatesAndDrawsWithASimulatedSpeed()
        {
            game.Run(() =>
            {
                // Two frames run first, so that timing values have been set before they are
                // checked.
                game.Frames(2);
                Assert.Same(game.Game, Xel.XELGame);
                // DeltaTime is 1/60 to three decimals.
                Assert.Equal(1 / 60f, Xel.DeltaTime, 3);
                Assert.InRange(Xel.FPS, 1, 60);
                game.Game.DrawTime = 1 / 60f;
                // Setting DrawTime to 1/60 of a second makes FPS 60.
                Assert.Equal(60, game.Game.FPS);
                Xel.SimulatedGameSpeed = 2;
                // GameTime is DeltaTime scaled by SimulatedGameSpeed.
                Assert.Equal(Xel.DeltaTime * 2, Xel.GameTime);
                Xel.SimulatedGameSpeed = 500;
                // A speed of 500 is held at 100.
                Assert.Equal(100, Xel.SimulatedGameSpeed);
                // The speed is put back to 1 because the fixture is shared with later tests.
                Xel.SimulatedGameSpeed = 1;
            });
        }

        [Fact]
        public void GraphicsManagerDrawsSpritesTextAndLinesIntoARenderTarget()
        {
            game.Run(() =>
            {
                var g = Xel.Graphics;
                var pixels = Drawn(100, 60, () =>
                {
                    g.Begin2D();
                    // The red square covers 0..10, so (5, 5) is red and (15, 5) is still black.
                    g.DrawSprite(g.BlankPixel, new Rectangle(0, 0, 10, 10), Color.Red);
                    g.DrawText("W", 50, 20, Color.White);
                    g.SpriteBatch.DrawLine(new Vector2(0, 50), new Vector2(100, 50), Color.Lime, 3);
                    g.End2D();
                });
                Near(Color.Red, pixels[5, 5]);
                Near(Color.Black, pixels[15, 5]);
                Near(Color.Lime, pixels[30, 50]);
                bool text = false;
                // The white "W" is searched for anywhere in a 20×20 area from (50, 20), as a pixel
                // whose red and blue values are both above 200.
                for (int x = 50; x < 70; x++)
                    for (int y = 20; y < 40; y++)
                        text |= pixels[x, y].R > 200 && pixels[x, y].B > 200;
                Assert.True(text);

                var own = g.SpriteBatch;
                g.SpriteBatch = new SpriteBatch(g.Device);
                // Once an outside SpriteBatch is assigned, UsesOwnSpriteBatch is false. Assigning
                // null makes it true again.
                Assert.False(g.UsesOwnSpriteBatch);
                g.SpriteBatch.Dispose();
                g.SpriteBatch = null;
                Assert.True(g.UsesOwnSpriteBatch);
                own.Dispose();
            });
        }

        [Fact]
        public void ColoursConvertAndAdjust()
        {
            var pink = new RGB(1, 0.2f, 0.2f).ToHSL();
            // For (1, 0.2, 0.2) the largest channel is 1 and the smallest 0.2, which gives full
            // saturation.
            Assert.Equal(1f, pink.S, 4);
            Assert.Equal(0.2f, pink.ToRGB().G, 3);
            Assert.Equal(330f, new RGB(1, 0, 0.5f).Hue, 3);
            Assert.Equal(120f, new RGB(0, 1, 0).Hue, 3);

            var half = new Color(100, 100, 100, 128);
            // An alpha of 128 survives the round trip through RGB and through HSL.
            Assert.Equal(half, (Color)(RGB)half);
            Assert.Equal(half, ((HSL)half).ToXNA());

            var red = HSL.Red;
            // Red has hue 0, so spinning it by 120 gives hue 120. Lighten by -0.25 takes L from
            // 0.5 to 0.25, and Saturate by -0.5 takes S from 1 to 0.5.
            Assert.Equal(120f, ((HSL)red.Spin(120)).H);
            Assert.Equal(0.25f, ((HSL)red.Lighten(-0.25f)).L, 4);
            Assert.Equal(0.5f, ((HSL)red.Saturate(-0.5f)).S, 4);
            Assert.Equal(0.5f, red.Fade(-0.5f).Alpha, 4);
            Assert.Equal(new Color(255, 0, 0), red.ToXNA());

            var colours = Enumerable.Range(0, 200).Select(i => Rand.Color()).ToList();
            // Two hundred random colours should hold fewer than 5 pure whites and more than 50
            // different red values.
            Assert.True(colours.Count(c => c == Color.White) < 5);
            Assert.True(colours.Select(c => c.R).Distinct().Count() > 50);
        }

        [Fact]
        public void GradientsBlendInTheRequestedColourSpace()
        {
            var rgb = new Gradient(new RGB(1, 0, 0), new RGB(0, 0, 1));
            var asHsl = rgb.ColorAt<HSL>(0);
            Assert.Equal(0f, asHsl.H);
            Assert.Equal(1f, asHsl.S, 4);
            Assert.Equal(0.5f, asHsl.L, 4);
            // A gradient built from RGB stops blends each channel: halfway from red to blue gives
            // (0.5, 0, 0.5).
            var mid = rgb.ColorAt<RGB>(0.5f);
            Assert.Equal(new Vector3(0.5f, 0, 0.5f), new Vector3(mid.R, mid.G, mid.B));

            var hsl = new Gradient(new HSL(120, 1, 0.5f), new HSL(240, 1, 0.5f));
            var green = hsl.ColorAt<RGB>(0);
            Assert.Equal(new Vector3(0, 1, 0), new Vector3(green.R, green.G, green.B));
            // A gradient built from HSL stops blends the hue instead: halfway from 120 to 240
            // gives 180.
            Assert.Equal(180f, hsl.ColorAt<HSL>(0.5f).H, 3);

            // Outside the stops the end colours continue.
            var inner = new Gradient(new ColorStop(HSL.Red, 0.2f), new ColorStop(HSL.Green, 0.5f), new ColorStop(HSL.Blue, 0.8f));
            var after = inner.ColorAt<RGB>(0.95f);
            var before = inner.ColorAt<RGB>(0.1f);
            Assert.Equal(new Vector3(0, 0, 1), new Vector3(after.R, after.G, after.B));
            Assert.Equal(new Vector3(1, 0, 0), new Vector3(before.R, before.G, before.B));

            // One stop is padded with its own colour; a default gradient gets a list.
            var single = new Gradient(new ColorStop(HSL.Red, 0.5f)).ColorAt<RGB>(0.2f);
            Assert.Equal(new Vector3(1, 0, 0), new Vector3(single.R, single.G, single.B));
            Assert.Equal(0, default(Gradient).IndexAt(0.5f));
        }

        [Fact]
        public void Draw2DShapesAndGradientsLandWhereAsked()
        {
            game.Run(() =>
            {
                var pixels = Drawn(200, 100, () =>
                {
                    Xel.Graphics.Begin2D();
                    // The outline is drawn inside Begin2D and End2D, while the polygon and angle
                    // gradient below are called outside them. Its edges at x 5 and x 25 are white,
                    // and the inside at x 15 stays black.
                    Draw2D.Rectangle(HSL.White, new Rectangle(5, 5, 20, 20));
                    Xel.Graphics.End2D();
                    Draw2D.RegularPolygon(new Rectangle(40, 0, 60, 60), HSL.Red, 3, 0);
                    Draw2D.AngleGradient(new Gradient(HSL.Red, HSL.Blue), new Rectangle(100, 0, 100, 100), 0);
                });
                Near(Color.White, pixels[5, 15]);
                Near(Color.Black, pixels[15, 15]);
                Near(Color.White, pixels[25, 15]);
                Near(Color.White, pixels[25, 25]);
                // A triangle at angle 0 points right: its tip is right of centre, its base left.
                Near(Color.Red, pixels[92, 30]);
                Near(Color.Black, pixels[48, 30]);
                // The sweep starts red at 3 o'clock, turns through green at 9 o'clock, ends blue and
                // reaches the corners.
                Near(Color.Red, pixels[195, 45]);
                Near(Color.Lime, pixels[105, 45]);
                Near(Color.Blue, pixels[195, 55]);
                // The sweep reaches pixels in opposite corners of its box.
                Assert.NotEqual(Color.Black, pixels[101, 1]);
                Assert.NotEqual(Color.Black, pixels[198, 98]);
            });
        }

        [Fact]
        public void Draw3DQuadAndTrailsDrawFromEitherSide()
        {
            game.Run(() =>
            {
                var view = Matrix.CreateLookAt(new Vector3(0, 0, 5), Vector3.Zero, Vector3.Up);
                var behind = Matrix.CreateLookAt(new Vector3(0, 0, -5), Vector3.Zero, Vector3.Up);
                var projection = Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 1, 0.1f, 100);
                // The trail gets four points along x, from -1.5 to 1.5, and one Update before it
                // is drawn.
                var trail = new Trail { Length = 4, StartHeight = 2, EndHeight = 2, StartColor = HSL.Red, EndColor = HSL.Red };
                for (int i = 0; i < 4; i++)
                    trail.Move(new Vector3(i - 1.5f, 0, 0), Vector3.Up);
                trail.Update();
                // An uncoloured trail with no points moved in is drawn as well.
                var plain = new Trail { Length = 4, IsColored = false };
                plain.Update();
                foreach (var v in new[] { view, behind })
                {
                    var pixels = Drawn(64, 64, () =>
                    {
                        Draw3D.Quad(Color.Lime, Matrix.CreateTranslation(0, 0, -1) * Matrix.CreateScale(0.5f), v, projection);
                        trail.Draw(Matrix.Identity, v, projection);
                        plain.Draw(Matrix.Identity, v, projection);
                    });
                    // The same pixel must be red whether the camera looks from +z or from -z.
                    Near(Color.Red, pixels[32, 28]);
                }

                // A mesh under a nested bone is drawn with its parent bone's transform too.
                var device = Xel.Graphics.Device;
                var vertices = new VertexBuffer(device, VertexPositionNormalTexture.VertexDeclaration, 4, BufferUsage.None);
                vertices.SetData(new[] { new Vector3(-1, 1, 0), new Vector3(1, 1, 0), new Vector3(-1, -1, 0), new Vector3(1, -1, 0) }
                    .Select(v => new VertexPositionNormalTexture(v, Vector3.Backward, Vector2.Zero)).ToArray());
                var indices = new IndexBuffer(device, IndexElementSize.SixteenBits, 6, BufferUsage.None);
                indices.SetData(new short[] { 0, 1, 2, 2, 1, 3 });
                var part = new ModelMeshPart { VertexBuffer = vertices, IndexBuffer = indices, NumVertices = 4, PrimitiveCount = 2 };
                var mesh = new ModelMesh(device, new List<ModelMeshPart> { part });
                part.Effect = new BasicEffect(device);
                // The quad spans -1..1 and the root bone moves it 2 to the right. The centre pixel
                // (32, 32) therefore stays black, while (56, 32) is covered only if the nested
                // bone's mesh picks up the root's translation.
                var root = new ModelBone { Index = 0, Transform = Matrix.CreateTranslation(2, 0, 0) };
                var bone = new ModelBone { Index = 1, Parent = root, Transform = Matrix.Identity };
                root.AddChild(bone);
                bone.AddMesh(mesh);
                mesh.ParentBone = bone;
                var model = new Model(device, new List<ModelBone> { root, bone }, new List<ModelMesh> { mesh }) { Root = root };
                var drawn = Drawn(64, 64, () => model.DrawUsingMeshEffects(Transform.Identity, view, projection));
                Near(Color.Black, drawn[32, 32]);
                Assert.NotEqual(Color.Black, drawn[56, 32]);

                // Each band of the sphere strip ends on the column it started with.
                var strip = VertexHelp.SphereTriangleStripPoints(4, 8, 1);
                // 72 points is consistent with 4 bands of 8 + 1 columns at 2 points each, 18
                // points per band. Point 16 then starts the last column pair of the first band,
                // and it must coincide with point 0.
                Assert.Equal(72, strip.Length);
                Assert.Equal(0f, Vector3.Distance(strip[0], strip[16]), 4);
            });
        }

        [Fact]
        public void CameraMatchesMonoGameAndCopiesProjectsAndGoesOffCentre()
        {
            game.Run(() =>
            {
                var cam = new Camera(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up, MathHelper.PiOver4, 800, 600, 1, 100);
                Assert.Equal(Matrix.CreateLookAt(new Vector3(0, 0, 10), Vector3.Zero, Vector3.Up), cam.View);
                var saved = cam.View;
                cam.Position = new Vector3(6, 0, 10);
                // Setting View back to the saved matrix also restores Position to (0, 0, 10).
                cam.View = saved;
                Assert.Equal(0f, Vector3.Distance(new Vector3(0, 0, 10), cam.Position), 4);
                // Perspective aspect is width over height: 800 / 600.
                Assert.Equal(Matrix.CreatePerspectiveFieldOfView(MathHelper.PiOver4, 800 / 600f, 1, 100), cam.Projection);

                cam.ProjectionType = ProjectionType.Orthographic;
                var ortho = Matrix.CreateOrthographic(800, 600, 1, 100);
                Assert.Equal(ortho, cam.Projection);
                // The copy constructor keeps the orthographic projection.
                Assert.Equal(ortho, new Camera(cam).Projection);

                var set = Matrix.CreateOrthographic(10, 10, 1, 100);
                cam.Projection = set;
                Assert.Equal(set, cam.Projection);
                var fromMatrices = new Camera(cam.View, Matrix.CreatePerspectiveFieldOfView(1, 1, 1, 50), ProjectionType.Perspective);
                Assert.Equal(Matrix.CreatePerspectiveFieldOfView(1, 1, 1, 50), fromMatrices.Projection);
                Assert.Equal(fromMatrices.Projection, new Camera(fromMatrices).Projection);

                var viewport = new Viewport(0, 0, 800, 600);
                cam.ProjectionType = ProjectionType.Orthographic;
                cam.Width = 800; cam.Height = 600; cam.UpdateProjection();
                var onScreen = viewport.Project(new Vector3(100, 50, 0), cam.Projection, cam.View, Matrix.Identity);
                // The orthographic camera maps one unit to one pixel, with y flipped. (100, 50)
                // lands at (400 + 100, 300 − 50) = (500, 250).
                Assert.Equal(new Vector2(500, 250), Vector2.Round(new Vector2(onScreen.X, onScreen.Y)));
                var back = viewport.Unproject(onScreen, cam.Projection, cam.View, Matrix.Identity);
                Assert.Equal(100f, back.X, 2);

                cam.OffCenter = new Vector2(400, 300);
                var offScreen = viewport.Project(new Vector3(500, 350, 0), cam.Projection, cam.View, Matrix.Identity);
                // OffCenter (400, 300) shifts the view so that (500, 350), minus the offset, is
                // (100, 50) again and lands on the same pixel.
                Assert.Equal(new Vector2(500, 250), Vector2.Round(new Vector2(offScreen.X, offScreen.Y)));
            });
        }

        [Fact]
        public void MathsGiveKnownAnswers()
        {
            // 12 wraps into 0..10 as 2, and -3 wraps to 7.
            Assert.Equal(2f, 12f.Wrap(0, 10));
            Assert.Equal(7f, (-3f).Wrap(0, 10));
            Assert.Equal(10, 15.Clamp(0, 10));
            Assert.Equal(3f, XELMath.Max(1f, 3f, 2f));
            var data = new[] { 1f, 2f, 2f, 4f };
            // (1 + 2 + 2 + 4) / 4 = 2.25. The two middle values are both 2, and 2 is also the most
            // common value.
            Assert.Equal(2.25f, data.Mean());
            Assert.Equal(2f, data.Median());
            Assert.Equal(2f, data.Mode());
            // sqrt(1 × 4) = 2.
            Assert.Equal(2f, new[] { 1f, 4f }.GeometricMean(), 4);
            // The product of forty 10s is 10^40, which is beyond the range of a float, so this
            // checks that the result still comes out as 10.
            Assert.Equal(10f, Enumerable.Repeat(10f, 40).GeometricMean(), 3);
            Assert.Equal(0f, new[] { 2f, 0f }.HarmonicMean());
            // A zero in the data gives a harmonic mean of 0, and an empty array gives a median of
            // 0.
            Assert.Equal(0f, new float[0].Median());
            var euler = MathExtensions.QuaternionToEuler_old(Quaternion.CreateFromYawPitchRoll(0.5f, 0.3f, 0.2f));
            // The result is ordered (pitch, yaw, roll), matching the yaw 0.5, pitch 0.3, roll 0.2
            // used to build the quaternion.
            Assert.True(Vector3.Distance(new Vector3(0.3f, 0.5f, 0.2f), euler) < 1e-3f, euler.ToString());
            Assert.Equal(MathHelper.Pi, 180f.ToRadians(), 4);

            var moved = Transform.FromTranslation(new Vector3(1, 2, 3)) + TransformRates.FromRotationZ(0) * 1f;
            Assert.Equal(Matrix.CreateTranslation(1, 2, 3), moved.ToMatrix());
            var rates = new TransformRates(new Vector3(2, 0, 0), Vector3.Zero, Vector3.Zero) * 0.5f;
            // Rates of (2, 0, 0) scaled by 0.5 add a translation of (1, 0, 0).
            Assert.Equal(new Vector3(1, 0, 0), (Transform.Identity + rates).Translation);

            Assert.Equal(6.67e-10f * 25, XELPhysicsHelp.ForceOfGravity(10, 10, 4), 12);
            float v1 = 3, v2 = -1, m1 = 2, m2 = 2;
            XELPhysicsHelp.BasicElasticCollision1D(ref v1, ref v2, ref m1, ref m2, out float v1f, out float v2f);
            // With equal masses, a 1D elastic collision swaps the velocities: 3 and -1 become -1
            // and 3.
            Assert.Equal(new[] { -1f, 3f }, new[] { v1f, v2f });
        }
    }
}
