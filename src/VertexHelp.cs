using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL
{
    public static class VertexHelp
    {

		public static VertexPositionColor[] VertexPositionColor (Vector3[] position, Color color) {
			var ar = new VertexPositionColor[position.Length];

			for (int i = 0; i < position.Length; i++) {
				ar[i].Position = position[i];
				ar[i].Color = color;
			}

			return ar;
		}

		/// <summary>
		/// Returns two points per cell, one on each of the two rings bounding a band, so
		/// consecutive pairs form a triangle strip; each band repeats its first column at its end to
		/// close the seam, so 4 bands and 8 around make 72 points.
		/// </summary>
		public static Vector3[] SphereTriangleStripPoints(int segmentsHigh, int segmentsAround, float radius) {
			var ar = new Vector3[((segmentsHigh) * (segmentsAround + 1)) * 2];
			var index = 0;
			// Bands step from pole to pole over pi radians, and points step around a full circle.
			float segValueX = MathHelper.Pi / (segmentsHigh);
			float segValueY = MathHelper.TwoPi / (segmentsAround);

			for (int i = 0; i < segmentsHigh; i++) {
				var anglex = segValueX * i;

				for (int j = 0; j <= segmentsAround; j++) {
					var angley = segValueY * j;

					// Each point starts at the top pole, is tilted down by the band angle and then
					// turned around the vertical axis.
					ar[index] = Vector3.Transform(Vector3.Up, Matrix.CreateRotationX(anglex) * Matrix.CreateRotationY(angley)) * radius;
					ar[index + 1] = Vector3.Transform(Vector3.Up, Matrix.CreateRotationX(anglex + segValueX) * Matrix.CreateRotationY(angley)) * radius;

					index += 2;

				}
			}

			return ar;
		}
    }
}
