/*
 * Holds the per-type asset caches (textures, models, effects, cursors and fonts) and the
 * ContentManager they are loaded through. Get<T> chooses the cache by the requested type and reads
 * the entry by name. Load<T> goes straight to content without caching. DefaultFont loads lazily on
 * first read. Unload and Dispose forward to the content manager.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XEL.IO
{
    public class AssetManager
    {
        protected Dictionary<string, Texture2D> _sprites = new Dictionary<string, Texture2D>();
        protected Dictionary<string, Model> _models = new Dictionary<string, Model>();
        protected Dictionary<string, Effect> _effects = new Dictionary<string, Effect>();
        protected Dictionary<string, MouseCursor> _cursors = new Dictionary<string, MouseCursor>();
        protected FontManager _fonts = new FontManager();

        public Dictionary<string, Texture2D> Sprites { get { return _sprites; } set { _sprites = value; } }
        public Dictionary<string, Model> Models { get { return _models; } set { _models = value; } }
        public Dictionary<string, Effect> Effects { get { return _effects; } set { _effects = value; } }
        public Dictionary<string, MouseCursor> Cursors { get { return _cursors; } set { _cursors = value; } }
        public FontManager Fonts { get { return _fonts; } set { _fonts = value; } }
        public ContentManager Content { get; set; }

        private SpriteFont _defaultFont;
        public SpriteFont DefaultFont
        {
            get
            {
                // Under FakeGraphicsManager no font is loaded and null is returned. That null then
                // becomes the fallback for every missed font lookup.
                if (Xel.Graphics is FakeGraphicsManager)
                    return null;

                if (_defaultFont == null)
                {
                    // Loaded once and cached. Setting the property to null makes the next read
                    // load it again.
                    _defaultFont = Content.Load<SpriteFont>("SpriteFont1");
                }
                return _defaultFont;
            }
            set
            {
                _defaultFont = value;
            }
        }


        public AssetManager(ContentManager content)
        {
            Content = content;
            // Replaces the FontManager already created by the field initializer.
            Fonts = new FontManager();
        }

        public T Get<T>(string assetName)
        {
            object toReturn = null;

            // Types are matched exactly, so any other type gives default(T), which is null for
            // these reference types. Every branch uses a dictionary indexer that throws on a
            // missing name. For fonts this is the raw dictionary indexer, not FontManager's
            // fallback.
            if (typeof(T).IsEquivalentTo(typeof(SpriteFont)))
            {
                toReturn = Fonts[assetName];
                return (T) toReturn;
            }
            else if (typeof(T).IsEquivalentTo(typeof(Texture2D)))
            {
                toReturn = Sprites[assetName];
                return (T)toReturn;
            }
            else if (typeof(T).IsEquivalentTo(typeof(Model)))
            {
                toReturn = Models[assetName];
                return (T)toReturn;
            }
            else if (typeof(T).IsEquivalentTo(typeof(Effect)))
            {
                toReturn = Effects[assetName];
                return (T)toReturn;
            }
            else if (typeof(T).IsEquivalentTo(typeof(MouseCursor)))
            {
                toReturn = Cursors[assetName];
                return (T)toReturn;
            }

            return default(T);
        }

        public T Load<T>(string assetName)
        {
            // The result is not stored in any cache; callers such as TextureSource store it
            // themselves.
            return Content.Load<T>(assetName);
        }

        public void Unload()
        {
            Content.Unload();
        }

        public void Dispose()
        {
            Content.Dispose();
        }
    }
}
