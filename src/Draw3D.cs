/*
 * Immediate-mode helpers that draw lines, an axis cross, flat quads (plain, textured and tiled)
 * and spheres through the shared BasicEffect on the current graphics device. Each method
 * overwrites the effect's World, View, Projection, colour, texture and alpha settings. It applies
 * the effect only after they are set, then draws the vertices it built with DrawUserPrimitives. No
 * effect settings are restored afterwards, so each call fully defines the effect state it draws
 * with.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL
{
	public static class Draw3D
	{	
		static SpriteBatch SB => Xel.Graphics.SpriteBatch;
		/// <summary>
		/// GD resolves Xel.Graphics.Device on every access, so each method draws on whatever device
		/// is current when it is called.
		/// </summary>
		static GraphicsDevice GD => Xel.Graphics.Device;


		/// <summary>
		/// Draws a line in the world between two points.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="p1"></param>
		/// <param name="p2"></param>
		/// <param name="view"></param>
		/// <param name="projection"></param>
		public static void Line(Color color, Vector3 p1, Vector3 p2, Matrix view, Matrix projection) {
			// The rasterizer state assigned here stays on the device after return, so later draws
			// that set none inherit no culling.
			GD.RasterizerState = new RasterizerState { CullMode = CullMode.None };

			var effect = Xel.Graphics.BasicEffect;
			
			// An identity world means p1 and p2 are used directly as world coordinates.
			effect.World = Matrix.Identity;
			effect.View = view;
			effect.Projection = projection;
			effect.VertexColorEnabled = true;
			effect.TextureEnabled = false;
			effect.Alpha = 1;

			var verts = new VertexPositionColor[] {
				new VertexPositionColor(p1, color),
				new VertexPositionColor(p2, color),
			};

			effect.ApplyDefaultPass();
			// Two vertices in a line list make one primitive, hence the count of 1.
			GD.DrawUserPrimitives(PrimitiveType.LineList, verts, 0, 1);
		}


		/// <summary>
		/// Draws a cross of three axis lines in the given color at the world transform.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="world"></param>
		/// <param name="view"></param>
		/// <param name="projection"></param>
		public static void Cross(Color color, Matrix world, Matrix view, Matrix projection) {
			GD.RasterizerState = new RasterizerState { CullMode = CullMode.None };

			var effect = Xel.Graphics.BasicEffect;
			
			effect.World = world;
			effect.View = view;
			effect.Projection = projection;
			effect.VertexColorEnabled = true;
			effect.TextureEnabled = false;
			effect.Alpha = 1;

			// Each axis runs from -1 to +1 in local space, so the world matrix's scale sets the
			// arm length; six vertices give three lines.
			var verts = new VertexPositionColor[] {
				new VertexPositionColor(Vector3.Left, color),
				new VertexPositionColor(Vector3.Right, color),
				new VertexPositionColor(Vector3.Down, color),
				new VertexPositionColor(Vector3.Up, color),
				new VertexPositionColor(Vector3.Forward, color),
				new VertexPositionColor(Vector3.Backward, color),
			};

			effect.ApplyDefaultPass();
			GD.DrawUserPrimitives(PrimitiveType.LineList, verts, 0, 3);
		}

		public static void RepeatingTexturedQuad (Color color, Texture2D tex, Vector2 scale, Vector2 offset, Matrix world, Matrix view, Matrix projection) {
			// A zero component would make the inversion below divide by zero, so nothing is drawn
			// in that case.
			if (scale.X == 0F || scale.Y == 0F) {
				return;
			}

			GD.RasterizerState = new RasterizerState { CullMode = CullMode.None }; 
			// Wrap addressing makes texture coordinates beyond 0..1 tile; this sampler state stays
			// set for later draws.
			GD.SamplerStates[0] = SamplerState.LinearWrap; 

			var effect = Xel.Graphics.BasicEffect;
			
			effect.World = world;
			effect.View = view;
			effect.Projection = projection;
			effect.VertexColorEnabled = true;
			effect.TextureEnabled = true;
			effect.Texture = tex;
			effect.Alpha = 1;

			// Texture coordinates are centred on 0.5 plus offset and span 1/scale per axis. For
			// scale (0.5, 0.5) and zero offset the span is 2, so coordinates run from -0.5 to 1.5
			// and the texture repeats twice across the quad; scale 2 shows only the middle half,
			// 0.25 to 0.75.
			offset += Vector2.One * 0.5F;
			scale = Vector2.One / scale;

			var verts = new VertexPositionColorTexture[] {
				 new VertexPositionColorTexture (
					new Vector3 (-1, 1, 0), color, new Vector2 (0 - scale.X, 0 - scale.Y) / 2 + offset), 
				 new VertexPositionColorTexture (
					new Vector3 (-1, -1, 0), color, new Vector2 (0 - scale.X, 0 + scale.Y) / 2 + offset), 
				 new VertexPositionColorTexture (
					new Vector3 (1, 1, 0), color, new Vector2 (0 + scale.X, 0 - scale.Y) / 2 + offset), 
				 new VertexPositionColorTexture (
					new Vector3 (1, -1, 0), color, new Vector2 (0 + scale.X, 0 + scale.Y) / 2 + offset)
			};

			effect.ApplyDefaultPass();
			GD.DrawUserPrimitives(
				PrimitiveType.TriangleStrip, verts, 0, 2);
		}

		/// <summary>
		/// Draws a plane quad in the world. Don't worry about plane-back-culling.
		/// </summary>
		/// <param name="world"></param>
		/// <param name="view"></param>
		/// <param name="projection"></param>
		public static void Quad (Color color, Matrix world, Matrix view, Matrix projection) {
			GD.RasterizerState = new RasterizerState { CullMode = CullMode.None }; 

			var effect = Xel.Graphics.BasicEffect;
			
			effect.World = world;
			effect.View = view;
			effect.Projection = projection;
			effect.VertexColorEnabled = true;
			effect.TextureEnabled = false;
			effect.Texture = null; 
			effect.Alpha = 1;

			// Corners at ±1 make a 2-by-2 square in the local XY plane before the world transform;
			// in strip order the four vertices form two triangles.
			var verts = new VertexPositionColor[] {
				 new VertexPositionColor (
					new Vector3 (-1, 1, 0), color), 
				 new VertexPositionColor (
					new Vector3 (-1, -1, 0), color), 
				 new VertexPositionColor (
					new Vector3 (1, 1, 0), color), 
				 new VertexPositionColor (
					new Vector3 (1, -1, 0), color)
			};

			effect.ApplyDefaultPass();
			GD.DrawUserPrimitives(
				PrimitiveType.TriangleStrip, verts, 0, 2);
		}

		/// <summary>
		/// Draws a textured plane quad in the world. Don't worry about plane-back-culling.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="tex"></param>
		/// <param name="world"></param>
		public static void TexturedQuad (Color color, Texture2D tex, Matrix world, Matrix view, Matrix projection) {
			GD.RasterizerState = new RasterizerState { CullMode = CullMode.None }; 

			var effect = Xel.Graphics.BasicEffect;
			
			effect.World = world;
			effect.View = view;
			effect.Projection = projection;
			effect.VertexColorEnabled = true;
			effect.TextureEnabled = true;
			effect.Texture = tex;
			effect.Alpha = 1;

			// UV (0,0) sits at the top-left corner (-1, 1), so the whole texture is mapped once;
			// sampler state is not set here, so the device's current one applies.
			var verts = new VertexPositionColorTexture[] {
				 new VertexPositionColorTexture (
					new Vector3 (-1, 1, 0), color, new Vector2 (0, 0)), 
				 new VertexPositionColorTexture (
					new Vector3 (-1, -1, 0), color, new Vector2 (0, 1)), 
				 new VertexPositionColorTexture (
					new Vector3 (1, 1, 0), color, new Vector2 (1, 0)), 
				 new VertexPositionColorTexture (
					new Vector3 (1, -1, 0), color, new Vector2 (1, 1))
			};

			effect.ApplyDefaultPass();
			GD.DrawUserPrimitives(
				PrimitiveType.TriangleStrip, verts, 0, 2);
		}
		
		/// <summary>
		/// Draws a sphere with a passed color at the world transform.
		/// </summary>
		/// <param name="color"></param>
		/// <param name="rows"></param>
		/// <param name="cols"></param>
		/// <param name="radius"></param>
		/// <param name="world"></param>
		/// <param name="view"></param>
		/// <param name="projection"></param>
		/// <param name="wireFrame">if set to <c>true</c> [wire frame].</param>
		public static void Sphere(Color color, int rows, int cols, float radius, Matrix world, Matrix view, Matrix projection, bool wireFrame) {
			var effect = Xel.Graphics.BasicEffect;
			
			effect.World = world;
			effect.View = view;
			effect.Projection = projection;
			effect.VertexColorEnabled = true;
			effect.TextureEnabled = false;
			effect.Alpha = 1;

			// rows is halved with integer division to get the band count; rows 8 and cols 8 give 4
			// bands and 72 points.
			var points = VertexHelp.SphereTriangleStripPoints(rows / 2, cols, radius);
			var verts = VertexHelp.VertexPositionColor(points, color);

			effect.ApplyDefaultPass();
			
			// The incoming rasterizer state is kept so the wireframe override can be undone;
			// without wireframe the sphere uses whatever state is current, and the Opaque blend
			// state set below is not restored.
			var pr = GD.RasterizerState;

			if (wireFrame) {
				GD.RasterizerState = new RasterizerState { FillMode = FillMode.WireFrame, CullMode = CullMode.CullClockwiseFace };
				GD.BlendState = BlendState.Opaque;
			}

			// A strip of n vertices yields n - 2 triangles, so 72 points draw 70.
			GD.DrawUserPrimitives(PrimitiveType.TriangleStrip, verts, 0, verts.Length - 2);

			if (wireFrame) {
				GD.RasterizerState = pr;
			}
		}
	}
}
