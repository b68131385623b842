using System;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace XEL.Graphics
{
    /// <summary>
    /// The TextureSource class abstracts away the origin of a texture and allows all GUI elements
    /// to source the same texture without worrying whether it came from Content (on disk) or in-memory.
    /// </summary>
    public class TextureSource
    {
        private Texture2D _tex;
        private string _assetName;
        private AssetOrigin _source;

        /// <summary>
        /// A reference to the file that the texture is read from, whether it be a sprite or other texture.
        /// </summary>
        public string AssetName
        {
            get { return _assetName; }

            set
            {
                // A non-null name switches the source to Content, which re-resolves the texture
                // and discards any texture set directly or loaded under another name.
                if (_assetName != value)
                    _tex = null;
                _assetName = value;
                if (value != null)
                    Source = AssetOrigin.Content;
            }
        }
        /// <summary>
        /// The origin of the texture. 
        /// If this value is set, the TextureSource will request the texture from the set source.
        /// Available options are Content, BlankPixel, and InMemory.
        /// </summary>
        public AssetOrigin Source
        {
            get { return _source; }
            set
            {
                // Resolves again only when the origin actually changes, so setting the same value
                // keeps the cached texture.
                bool recache = _source != value;

                _source = value;

                if (recache)
                    _tex = GetTexture();
            }
        }
        /// <summary>
        /// A reference to the texture with which to draw.
        /// </summary>
        public Texture2D Texture
        {
            get {
                // if graphics device lost, recache texture from AssetName or Blank Pixel
                if (_tex == null || _tex.IsDisposed || _tex.GraphicsDevice.IsDisposed)
                    _tex = GetTexture(); 
                return _tex; }

            set
            {
                // Set before switching source; for a texture not yet InMemory the switch calls
                // GetTexture, which returns this field unchanged.
                _tex = value;
                if (value != null)
                    Source = AssetOrigin.InMemory;
            }
        }

        protected TextureSource() { }
        public TextureSource(TextureSource copy)
        {
            _tex = copy._tex;
            _assetName = copy._assetName;
            _source = copy._source;
        }
        public TextureSource(Texture2D tex)
        {
            _tex = tex;
            _assetName = null;
            _source = AssetOrigin.InMemory;
        }
        public TextureSource(string name)
        {
            _tex = null;
            _assetName = name;
            _source = AssetOrigin.Content;
        }

        /// <summary>
        /// For Content, a name not yet in the sprite cache, or disposed there, is loaded and stored there.
        /// </summary>
        public Texture2D GetTexture()
        {
            switch(Source)
            {
                case AssetOrigin.Content:
                    if (!String.IsNullOrEmpty(AssetName))
                    {
                        if (!Xel.Assets.Sprites.ContainsKey(AssetName) || Xel.Assets.Sprites[AssetName].IsDisposed)
                            Xel.Assets.Sprites[AssetName] = Xel.Assets.Load<Texture2D>(AssetName);
                        return Xel.Assets.Sprites[AssetName];
                    }
                    return null;
                case AssetOrigin.BlankPixel:
                return Xel.Graphics.BlankPixel;
            }

            // InMemory returns whatever was assigned; nothing else can rebuild it.
            return _tex;
            
        }

        public static TextureSource FromBlankPixel()
        {
            return new TextureSource() { _tex = Xel.Graphics.BlankPixel, _assetName = null, _source = AssetOrigin.BlankPixel };
        }

        #region Conversions

        public static implicit operator TextureSource(string texName)
        {
            return new TextureSource(texName);
        }

        public static implicit operator TextureSource(Texture2D tex)
        {
            return new TextureSource(tex);
        }

        /// <summary>
        /// Throws on a null source.
        /// </summary>
        public static implicit operator Texture2D(TextureSource tex)
        {
            return tex.Texture;
        }

        #endregion
    }
}
