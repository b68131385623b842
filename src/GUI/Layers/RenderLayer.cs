using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace XEL.GUI.Layers
{
    /// <summary>
    /// Base for a drawable layer. Subclasses supply DrawLayer and Copy.
    /// </summary>
    public abstract class RenderLayer
    {
        public abstract RenderLayer Copy();

        #region Fields

        public Texture2D Mask { get; set; }
        public CachedLayer MaskSource { get; set; }

        public string Name { get; set; }

        //Visible toggles whether this particular layer is included when drawing the PaintLayerStack.
        public bool Visible { get; set; }

        //Determines the order this particular layer is drawn in.
        public int DrawOrder { get; set; }

        //Cache the last bounds the size was painted
        public Rectangle LastBounds { get; set; }

        public virtual Rectangle CurrentBounds { get; set; }

        /// <summary>
        /// Set by Paint each frame and read by PaintLayerStack to decide whether the stack cache
        /// needs redrawing.
        /// </summary>
        internal bool PaintedThisFrame = false;
        #endregion
        #region Creation

        protected RenderLayer()
            : this("")
        { }

        protected RenderLayer(string name)
        {
            Name = name;
            Visible = true;
        }

        protected RenderLayer(RenderLayer layer)
        {
            Name = layer.Name;

            LastBounds = layer.LastBounds;
            CurrentBounds = layer.CurrentBounds;
            Visible = layer.Visible;
            DrawOrder = layer.DrawOrder;

            Mask = layer.Mask;
            MaskSource = layer.MaskSource;
        }
        #endregion
        #region States

        //Controls how values might change over time. Here so they can just call it in the layer stack.
        public virtual void Update() { }

        public virtual void Paint() { }
        #endregion
        #region Drawing

        //Convenient, too, to be able to just call Draw() and not worry
        public virtual void Draw()
        {
            Draw(CurrentBounds);
        }

        public virtual void Draw(Rectangle rect)
        {
            DrawLayer(rect);
        }

        //Write how this gets drawn within depending on its state
        public abstract void DrawLayer(Rectangle bounds);

        //Good for comparison on update
        public bool BoundsInvalid
        {
            get
            {
                // Only size is compared, so moving a layer without resizing it never invalidates
                // the cache.
                return LastBounds.Width != CurrentBounds.Width || LastBounds.Height != CurrentBounds.Height;
            }
        }

        #endregion

        #region Diposal
        public virtual void Dispose()
        {

        }
        #endregion
    }

    public abstract class CachedLayer : RenderLayer
    {
        /// <summary>
        /// Setting a new width or height marks the cache for repaint. A change of position alone
        /// does not.
        /// </summary>
        public override Rectangle CurrentBounds
        {
            get
            {
                return base.CurrentBounds;
            }
            set
            {
                base.CurrentBounds = value;

                //Invalidate the cache when the bounds change between paints
                if (Cache != null && (LastBounds.Width != value.Width || LastBounds.Height != value.Height))
                    Cache.NeedsPaint = true;
            }
        }

        public PaintingCache Cache;

        public virtual void DrawToCache(Rectangle bounds)
        {
            // A zero-size layer renders nothing and leaves NeedsPaint set, so Paint retries on
            // every frame until the layer has a size.
            if (CurrentBounds.Width < 1 || CurrentBounds.Height < 1)
                return;

            if (Cache.Texture != null && !Cache.Texture.IsDisposed)
            {
                // The previous texture is disposed only when it can't be reused: the target is
                // gone, its content was lost, or the size changed.
                if (Cache.Target == null || Cache.Target.IsDisposed || Cache.Target.IsContentLost || BoundsInvalid)
                    Cache.Texture.Dispose();
            }
            Cache.Texture = Xel.Graphics.Device.DrawToTexture(Cache.Target, CurrentBounds.Width, CurrentBounds.Height, () =>
            {
                bounds.X = 0;
                bounds.Y = 0;

                DrawLayer(bounds);
            });

            // Recording the painted size makes BoundsInvalid false until the size changes again.
            LastBounds = CurrentBounds;
            Cache.NeedsPaint = false;
        }

        #region Creation
        protected CachedLayer()
            : this("")
        { }

        protected CachedLayer(string name)
            : base(name)
        {
            Cache = new PaintingCache();
        }

        protected CachedLayer(CachedLayer layer)
            : base(layer)
        {
            Cache = new PaintingCache(layer.Cache);
        }
        #endregion

        #region States

        /// <summary>
        /// Catches size changes made through LastBounds as well as through the setter.
        /// </summary>
        public override void Update()
        {
            //Check to see if painting is invalid due to changed bounds
            if (BoundsInvalid)
                Cache.NeedsPaint = true;
        }

        public override void Paint()
        {
            if (Cache.Active)
            {
                // Repaints only when the cache is invalid or flagged. Otherwise PaintedThisFrame
                // is cleared, so the stack cache skips redrawing.
                if (!Cache.IsValid || Cache.NeedsPaint)
                {
                    DrawToCache(CurrentBounds);
                    PaintedThisFrame = true; //Indicate the layer was drawn to target
                    return;
                }
            }

            PaintedThisFrame = false;
        }

        #endregion

        #region Drawing

        /// <summary>
        /// When the cache is active but not yet valid, nothing is drawn this frame.
        /// </summary>
        public override void Draw(Rectangle rect)
        {
            if (Cache.Active)
            {
                if (Cache.IsValid)
                    Cache.Draw(rect);
            }
            else
                DrawLayer(rect);
        }

        #endregion

        #region Disposal

        public override void Dispose()
        {
            if (Cache != null)
                Cache.Dispose();

            base.Dispose();
        }

        #endregion

    }
}
