/*
 * Describes an image fill, given either as a loaded texture or by name. Each constructor sets one
 * of Texture and Name and sets the other to null. Texture constructors default to Scalar._50
 * position, the texture's own pixel size and a white tint. The name-only constructor uses a zero
 * position and Scalar2.Pct(1f) size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI
{
    public struct ImageStyle
    {
        /// <summary>
        /// The all-default struct: no texture, no name, a null Color and zero angle.
        /// </summary>
        public static readonly ImageStyle Default = new ImageStyle();

        public Texture2D Texture;
        public string Name;
        public Scalar2 Position;
        public Scalar2 Size;
        public IColor Color;
        /// <summary>
        /// Rotation in degrees about the image's centre.
        /// </summary>
        public float Angle;
        
        public ImageStyle(Texture2D tex, Scalar2 pos, Scalar2 size) : this(tex, pos, size, HSL.White)
        {
        }
        /// <summary>
        /// Reads tex.Width and tex.Height, so this overload and the next need a non-null texture.
        /// </summary>
        public ImageStyle(Texture2D tex) : this(tex, new Scalar2(Scalar._50), new Scalar2(tex.Width, tex.Height))
        {
        }
        public ImageStyle(Texture2D tex, Scalar2 pos) : this(tex, pos, new Scalar2(tex.Width, tex.Height))
        {
        }
        public ImageStyle(Texture2D tex, Scalar2 pos, Scalar2 size, IColor color)
        {
            Texture = tex;
            Position = pos;
            Size = size;
            Color = color;
            Name = null;
        }

        public ImageStyle(string name, Scalar2 pos, Scalar2 size, IColor color)
        {
            Name = name;
            Position = pos;
            Size = size;
            Color = color;
            Texture = null;
        }
        public ImageStyle(string name, Scalar2 pos, Scalar2 size) : this(name, pos, size, HSL.White)
        {

        }
        public ImageStyle(string name) : this(name, Scalar2.Zero, Scalar2.Pct(1f))
        {

        }
    }
}
