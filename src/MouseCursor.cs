/*
 * A value describing a cursor image and its draw offset. It is drawn at the mouse position or a
 * given point, using a named sprite from the asset table, otherwise its own Texture, otherwise a
 * blank pixel. Equality and hashing cover the offset, the name and the texture.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL
{
	public struct MouseCursor : IEquatable<MouseCursor>
	{
		public Vector2 Offset;
		public string SpriteName;
		public Texture2D Texture;

		public MouseCursor(Vector2 offset, string assetName) {
			Offset = offset;
			SpriteName = assetName;
			Texture = null;
		}
		
		public void Draw() {
			Draw(Xel.Input.Mouse.Current.Vector2);
		}

		public void Draw(float x, float y) {
			Draw(new Vector2(x, y));
		}

		public void Draw(Vector2 cursorLocation) {
			// A named sprite takes precedence over Texture even when both are set; a name missing
			// from the sprite table falls through to the next case.
			if (!string.IsNullOrEmpty(SpriteName) && Xel.Assets.Sprites.ContainsKey(SpriteName)) {
				Xel.Graphics.DrawSprite(
					Xel.Assets.Sprites[SpriteName], 
					cursorLocation + Offset
				);
			}
			else if (Texture != null) {
				Xel.Graphics.DrawSprite(
					Texture, 
					cursorLocation + Offset
				);
			}
			else {
				Xel.Graphics.DrawSprite(
					Xel.Graphics.BlankPixel, 
					cursorLocation + Offset
				);
			}
		}

		#region Equality

		public override bool Equals(object obj) {
			return obj is MouseCursor && Equals((MouseCursor)obj);
		}

		public bool Equals(MouseCursor other) {
			return Offset == other.Offset
					&& SpriteName == other.SpriteName
					&& Texture == other.Texture;
		}

		public override int GetHashCode() {
			var hashCode = 31;
			hashCode = (hashCode * 53) + Offset.GetHashCode();
			// Null fields are skipped, so two equal cursors still produce the same hash.
			if (SpriteName != null) {
				hashCode = (hashCode * 53) + SpriteName.GetHashCode();
			}
			if (Texture != null) {
				hashCode = (hashCode * 53) + Texture.GetHashCode();
			}

			return hashCode;
		}

		public override string ToString() {
			// Texture is not included in the text.
			return $"(Cursor {SpriteName} {Offset.ToString()})";
		}

		public static bool operator ==(MouseCursor a, MouseCursor b) {
			return a.Equals(b);
		}

		public static bool operator !=(MouseCursor a, MouseCursor b) {
			return !(a == b);
		}

		#endregion
	}
}
