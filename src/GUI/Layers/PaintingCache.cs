using XEL.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI.Layers
{
    /// <summary>
    /// Class that cache painting layer actions for optimization.
    /// </summary>
    public class PaintingCache
    {
        /// <summary>
        /// Cached painting.
        /// </summary>
        public Texture2D Texture;
        /// <summary>
        /// Target for cached paints.
        /// </summary>
        public RenderTarget2D Target 
        {
            get
            {
                // Null when Texture is a plain Texture2D rather than a render target.
                return Texture as RenderTarget2D; 
            }
            set
            {
                Texture = value;
            }
        }
        /// <summary>
        /// Whether current cached painting has to be re-painted.
        /// </summary>
        public bool NeedsPaint 
        { 
            get
            {
                // Also reports true when the texture is missing, disposed or lost, so a lost
                // device forces a repaint.
                return _needsPaint || IsValid == false;
            }
            set
            {
                _needsPaint = value;
            }
        }
        public bool Active;
        private bool _needsPaint;
        public Color DrawColor;
        public PaintingCache()
        {
            Active = true;
            NeedsPaint = true;
            DrawColor = Color.White;
        }

        /// <summary>
        /// Shares the same texture object, so disposing either copy invalidates both.
        /// </summary>
        public PaintingCache(PaintingCache toCopy)
        {
            Active = toCopy.Active;
            NeedsPaint = toCopy.NeedsPaint;
            DrawColor = toCopy.DrawColor;
            Texture = toCopy.Texture;
        }
        /// <summary>
        /// Whether the texture exists and is neither disposed nor lost.
        /// </summary>
        public bool IsValid 
        { 
            get 
            {
                return
                    Texture != null && !Texture.IsDisposed && 
                    !((Texture as RenderTarget2D) != null && (Texture as RenderTarget2D).IsContentLost);
            } 
        }

        /// <summary>
        /// Draws the cache with it's DrawColor to the active SpriteBatch.
        /// </summary>
        public void Draw(Rectangle bounds)
        {
            // An invalid cache draws nothing; repainting is left to whoever checks NeedsPaint.
            if (IsValid)
                Xel.Graphics.SpriteBatch.Draw(Texture, bounds, DrawColor);
        }

        /// <summary>
        /// Safe to call twice because Texture is cleared after disposal.
        /// </summary>
        public void Dispose()
        {
            if (Texture != null)
            {
                Texture.Dispose();
                Texture = null;
            }
        }
    }
}
