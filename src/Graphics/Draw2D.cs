/*
 * Draws flat shapes in two ways. Outlines and solid fills stretch a blank pixel through the shared
 * SpriteBatch, while polygons and gradients build vertex arrays and draw them as triangle strips
 * with the shared BasicEffect. The vertex-based methods look down the Z axis through an
 * orthographic camera and scale unit-sized geometry by the world size that the pixels unproject
 * to. They also set a no-culling rasterizer state on the device and leave it set.
 */
using System;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.Graphics
{
    public static class Draw2D
    {
        static SpriteBatch SB { get { return Xel.Graphics.SpriteBatch; } }
        static GraphicsDevice GD { get { return Xel.Graphics.Device; } }

        /// <summary>
        /// The polygon is centered in rect with a radius of half the smaller side, so a 200 by 100
        /// rect gives radius 50 and the shape fits inside. The viewport returned by SwapViewports
        /// is passed back to it afterward.
        /// </summary>
        public static void RegularPolygon(Rectangle rect, IColor color, int sides, float angle)
        {
            Viewport tmpPort = GD.SwapViewports(new Viewport(rect));
            RegularPolygon(color, sides, angle, Math.Min(rect.Width, rect.Height) * 0.5f);
            GD.SwapViewports(tmpPort);
        }

        public static void RegularPolygon(IColor color, int sides, float angle, float radius)
        {
            // Culling is off so the strip's triangles show whatever their winding.
            GD.RasterizerState = new RasterizerState() { CullMode = CullMode.None };
            var fx = Xel.Graphics.BasicEffect;

            fx.View           = Matrix.CreateLookAt(Vector3.Backward, Vector3.Forward, Vector3.Up);
            fx.Projection     = Matrix.CreateOrthographic(GD.Viewport.Width, GD.Viewport.Height, 0.1f, 10f);
            fx.VertexColorEnabled = true;
            fx.TextureEnabled = false;
            fx.Alpha = 1f;

            // Unprojecting pixel origin and pixel (radius, radius) gives how many world units that
            // many pixels span, and the world matrix later uses this to size the unit-radius
            // polygon.
            var vpp = GD.Viewport.Unproject(Vector3.Zero, fx.Projection, fx.View, Matrix.Identity);
            var vpr = GD.Viewport.Unproject(new Vector3(radius, radius, 0), fx.Projection, fx.View, Matrix.Identity);

            int vertexCount = sides;
            // The loop writes sides + 1 rim points, the last repeating the first to close the
            // shape, each paired with a center vertex, which fills exactly sides * 2 + 2 entries.
            VertexPositionColor[] vertices = new VertexPositionColor[vertexCount * 2 + 2];

            int i = 0;
            float incrementAngle = (float)(Math.PI * 2 / vertexCount);
            for (int d = 0; d <= vertexCount; ++d)
            {
                var v = Vector3.Transform(Vector3.Right, Matrix.CreateRotationZ(incrementAngle * d));
                vertices[i].Color = vertices[i + 1].Color = color.ToXNA();
                vertices[i].Position = v * 1f;
                vertices[i + 1].Position = Vector3.Zero;
                i+=2;
            }

            var width = vpr.X - vpp.X;
            var height= vpr.Y - vpp.Y;
            // The smaller axis is used so the polygon stays regular when the pixel-to-world scale
            // differs by axis. Unprojected heights come out negative, so magnitudes are compared.
            var scale = Math.Min(Math.Abs(width), Math.Abs(height));
            fx.World= Matrix.CreateScale(scale, scale, 1f) 
            * Matrix.CreateRotationZ(angle);
            fx.ApplyDefaultPass();
            // A triangle strip of N vertices yields N - 2 triangles, which gives the primitive
            // count.
            GD.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, vertices, 0, vertices.Length - 2, VertexPositionColor.VertexDeclaration);
        }

        public static void SolidColor(IColor color, Rectangle rect)
        {
            SB.Draw(Xel.Graphics.BlankPixel, rect, color.ToXNA());
        }

        /// <summary>
        /// The left and top lines start at rect's corner, while the right and bottom lines sit at X
        /// + Width and Y + Height, so the outline covers Width + 1 by Height + 1 pixels. The right
        /// edge is one pixel taller so it reaches the bottom-right corner.
        /// </summary>
        public static void Rectangle(IColor color, Rectangle rect)
        {
            var c = color.ToXNA();
            
            // Top
            SB.Draw(Xel.Graphics.BlankPixel, new Rectangle(rect.X, rect.Y, rect.Width, 1), c);
            // Left
            SB.Draw(Xel.Graphics.BlankPixel, new Rectangle(rect.X, rect.Y, 1, rect.Height), c);

            // Right
            SB.Draw(Xel.Graphics.BlankPixel, new Rectangle(rect.X + rect.Width, rect.Y, 1, rect.Height + 1), c);
            //Bottom
            SB.Draw(Xel.Graphics.BlankPixel, new Rectangle(rect.X, rect.Y + rect.Height, rect.Width, 1), c);
        }

        /// <summary>
        /// Fills rect with a conic gradient whose color is looked up from grad by the fraction of a
        /// full turn around the center, starting along +X rotated by angle. The original viewport
        /// is restored at the end.
        /// </summary>
        public static void AngleGradient(Gradient grad, Rectangle rect, float angle)
        {
            var ogPort = GD.Viewport;
            GD.Viewport = new Viewport(rect);
            GD.RasterizerState = new RasterizerState() { CullMode = CullMode.None };


            var fx = Xel.Graphics.BasicEffect;
            fx.View = Matrix.CreateLookAt(Vector3.Backward, Vector3.Forward, Vector3.Up);
            fx.Projection = Matrix.CreateOrthographic(GD.Viewport.Width, GD.Viewport.Height, 0.1f, 100f);
            fx.VertexColorEnabled = true;
            fx.TextureEnabled = false;
            fx.Alpha = 1f;

            var vpp = GD.Viewport.Unproject(Vector3.Zero, fx.Projection, fx.View, Matrix.Identity);
            var vpr = GD.Viewport.Unproject(new Vector3(rect.Width, rect.Height, 0), fx.Projection, fx.View, Matrix.Identity);

            int vertexCount = 48 ;
            // The loop fills only 98 entries, and any remaining ones stay at the origin with the
            // default color, so the triangles built from them have no area.
            VertexPositionColor[] vertices = new VertexPositionColor[(vertexCount * 2 * grad.Length)+2];

            int i = 0;
            float incrementAngle = (float)(Math.PI * 2 / vertexCount);
            for (int incr = 0; incr <= vertexCount; ++incr)
            {
                var v = Vector3.Transform(Vector3.Right, Matrix.CreateRotationZ(incrementAngle * incr));
                float gradient = (float)incr / vertexCount;
                vertices[i].Color = vertices[i + 1].Color = grad.ColorAt<HSL>(gradient).ToXNA();
                vertices[i].Position = v * 1f;
                vertices[i + 1].Position = Vector3.Zero;
                i += 2;
            }
            var width = vpr.X - vpp.X;
            var height = vpr.Y - vpp.Y;
            // The radius equals the world length of the rect's smaller side, and the viewport set
            // to rect confines what is drawn.
            var scale = Math.Min(Math.Abs(width), Math.Abs(height));
            fx.World = Matrix.CreateScale(scale, scale, 1f)
            * Matrix.CreateRotationZ(angle);

            fx.ApplyDefaultPass();
            GD.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, vertices, 0, vertices.Length - 2, VertexPositionColor.VertexDeclaration);
            GD.Viewport = ogPort;
        }

        /// <summary>
        /// Draws concentric bands. Each pair of neighboring stops forms a ring whose radii are the
        /// stops' positions times 0.5 times the scale, and a final band keeps the last color out to
        /// twice the scale. With the scale equal to the smaller side, a stop at position 1 lands on
        /// half that side.
        /// </summary>
        public static void RadialGradient(Gradient grad, Rectangle rect)
        {
            var ogPort = GD.Viewport;
            GD.Viewport = new Viewport(rect);
            GD.RasterizerState = new RasterizerState() { CullMode = CullMode.None };


            var fx = Xel.Graphics.BasicEffect;
            fx.View = Matrix.CreateLookAt(Vector3.Backward * 20f, Vector3.Forward, Vector3.Up);
            fx.Projection = Matrix.CreateOrthographic(GD.Viewport.Width, GD.Viewport.Height, 0.1f, 100f);
            fx.VertexColorEnabled = true;
            fx.TextureEnabled = false;
            fx.Alpha = 1f;

            var vpp = GD.Viewport.Unproject(Vector3.Zero, fx.Projection, fx.View, Matrix.Identity);
            var vpr = GD.Viewport.Unproject(new Vector3(rect.Width, rect.Height, 0), fx.Projection, fx.View, Matrix.Identity);

            int vertexCount = 24;
            // The band loops write (Length - 1) * 48 entries plus 25 * 2 for the outer band,
            // exactly Length * 48 + 2.
            VertexPositionColor[] vertices = new VertexPositionColor[(vertexCount * 2 * grad.Length) + 2];

            int i = 0;
            float incrementAngle = (float)(Math.PI * 2 / vertexCount);

            for(int seg = 0; seg < grad.Length-1; seg++)
            {
                for (int incr = 0; incr < vertexCount; ++incr)
                {
                    var v = Vector3.Transform(Vector3.Right, Matrix.CreateRotationZ(incrementAngle * incr));
                    vertices[i].Color = grad.Stops[seg].Value.ToXNA();
                    vertices[i + 1].Color = grad.Stops[seg + 1].Value.ToXNA();
                    vertices[i].Position = v * grad.Stops[seg].Position * 0.5f;
                    vertices[i + 1].Position = v * (grad.Stops[seg + 1].Position * 0.5f);
                    i += 2;
                }
            }
            // The outer band runs 25 steps so its last pair lands back at angle 0 and closes the
            // circle.
            for (int incr = 0; incr < vertexCount+1; ++incr)
            {
                var v = Vector3.Transform(Vector3.Right, Matrix.CreateRotationZ(incrementAngle * incr));
                vertices[i].Color = grad.Stops.Last().Value.ToXNA();
                vertices[i + 1].Color = grad.Stops.Last().Value.ToXNA();
                vertices[i].Position = v * grad.Stops.Last().Position * 0.5f;
                vertices[i + 1].Position = v * (2f);
                i += 2;
            }
            var width = vpr.X - vpp.X;
            var height = vpr.Y - vpp.Y;
            var scale = Math.Min(Math.Abs(width), Math.Abs(height));
            fx.World = Matrix.CreateScale(scale, scale, 1f);

            fx.ApplyDefaultPass();
            GD.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, vertices, 0, vertices.Length - 2, VertexPositionColor.VertexDeclaration);
            GD.Viewport = ogPort;
        }

        /// <summary>
        /// The strip runs along angle for the length that LengthAtAngle gives for the rect, and
        /// spans twice the rect's larger side across it.
        /// </summary>
        public static void LinearGradient(Gradient grad, Rectangle rect, float angle)
        {
            Viewport tmpPort = GD.SwapViewports(new Viewport(rect));
            LinearGradient(grad, angle, LengthAtAngle(rect.Width, rect.Height, angle), Math.Max(rect.Width, rect.Height) * 2);
            GD.SwapViewports(tmpPort);
        }
        public static void LinearGradient(Gradient grad, float angle, float length, float width)
        {
            GD.RasterizerState = new RasterizerState() { CullMode = CullMode.None };
            var fx = Xel.Graphics.BasicEffect;
            fx.View = Matrix.CreateLookAt(Vector3.Backward * 20f, Vector3.Forward, Vector3.Up);
            fx.Projection = Matrix.CreateOrthographic(GD.Viewport.Width, GD.Viewport.Height, 0.1f, 100f);
            fx.VertexColorEnabled = true;
            fx.TextureEnabled = false;
            fx.Alpha = 1f;

            var vpp = GD.Viewport.Unproject(Vector3.Zero, fx.Projection, fx.View, Matrix.Identity);
            var vpr = GD.Viewport.Unproject(new Vector3(length, width, 0), fx.Projection, fx.View, Matrix.Identity);

            // A leading pair at x = 0 and a trailing pair at x = 1 surround one pair per stop,
            // giving Length * 2 + 4 vertices, with each pair spanning y from 0 to -1.
            VertexPositionColor[] vertices = new VertexPositionColor[(grad.Length * 2) + 4];

            int i = 0;
            vertices[i].Color = vertices[i + 1].Color = grad.Stops.First().Value.ToXNA();
            vertices[i].Position = new Vector3(0, 0, 0);
            vertices[i + 1].Position = new Vector3(0, -1, 0);
            i += 2;
            for (int d = 0; d < grad.Length; d++)
            {
                vertices[i].Color = vertices[i + 1].Color = grad.Stops[d].Value.ToXNA();
                vertices[i].Position = new Vector3(grad.Stops[d].Position, 0, 0);
                vertices[i + 1].Position = new Vector3(grad.Stops[d].Position, -1f, 0);
                i += 2;
            }
            vertices[i].Color = vertices[i + 1].Color = grad.Stops.Last().Value.ToXNA();
            vertices[i].Position = new Vector3(1, 0, 0);
            vertices[i + 1].Position = new Vector3(1f, -1f, 0);
            var sizeX = vpr.X - vpp.X;
            var sizeY = vpr.Y - vpp.Y;
            // Scale and translation map the unit strip to a sizeX by sizeY block centered on the
            // origin whatever the signs: x runs from -sizeX/2 to sizeX/2 and y from sizeY/2 to
            // -sizeY/2. The rotation then turns the block about its center.
            fx.World = Matrix.CreateScale(sizeX, sizeY, 1f) *
                Matrix.CreateTranslation(new Vector3(-sizeX / 2, sizeY / 2, 0)) *
            Matrix.CreateRotationZ(angle);
            
            fx.ApplyDefaultPass();
            GD.DrawUserPrimitives<VertexPositionColor>(PrimitiveType.TriangleStrip, vertices, 0, ((grad.Length - 1) * 2) + 4, VertexPositionColor.VertexDeclaration);
        }

        /// <summary>
        /// Wraps the angle into (-pi, pi] and shifts it by pi, then lerps across each 45-degree
        /// band between width (at 0, pi and 2pi), height (at pi/2 and 3pi/2) and the diagonal plus
        /// 10 percent (at odd multiples of pi/4). Example: width 200, height 100 and a shifted
        /// angle of pi/8 give halfway between 200 and about 246.0, roughly 223.
        /// </summary>
        static float LengthAtAngle(float width, float height, float angle)
        {
            const float pi = MathHelper.Pi;
            const float pi_4 = MathHelper.PiOver4;
            angle = MathHelper.WrapAngle(angle) + pi;
            float side = (float)Math.Sqrt(width * width + height * height) * 1.1f;
            if (angle > pi_4 * 0 && angle <= pi_4 * 1)
            {
                return MathHelper.Lerp(width, side, angle / pi_4);
            }
            else if (angle > pi_4 * 1 && angle <= pi_4 * 2)
            {
                return MathHelper.Lerp(side, height, (angle - pi_4 * 1) / pi_4);
            }
            else if (angle > pi_4 * 2 && angle <= pi_4 * 3)
            {
                return MathHelper.Lerp(height, side, (angle - pi_4 * 2) / pi_4);
            }
            else if (angle > pi_4 * 3 && angle <= pi_4 * 4)
            {
                return MathHelper.Lerp(side, width, (angle - pi_4 * 3) / pi_4);
            }
            else if (angle > pi_4 * 4 && angle <= pi_4 * 5)
            {
                return MathHelper.Lerp(width, side, (angle - pi_4 * 4) / pi_4);
            }
            else if (angle > pi_4 * 5 && angle <= pi_4 * 6)
            {
                return MathHelper.Lerp(side, height, (angle - pi_4 * 5) / pi_4);
            }
            else if (angle > pi_4 * 6 && angle <= pi_4 * 7)
            {
                return MathHelper.Lerp(height, side, (angle - pi_4 * 6) / pi_4);
            }
            else if (angle > pi_4 * 7 && angle <= pi_4 * 8)
            {
                return MathHelper.Lerp(side, width, (angle - pi_4 * 7) / pi_4);
            }
            // Reached when no band matches, as with a NaN angle, whose comparisons are all false.
            return side;
        }
    }
}
