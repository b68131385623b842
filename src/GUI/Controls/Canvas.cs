using System;
using System.Linq;
using XEL.GUI.Layers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI.Controls
{
    /// <summary>
    /// Canvas (or Sheet) control.
    /// This control represents a basement for other controls in which they can be placed on the surface.
    /// </summary>
    public class Canvas : Control
    {
        protected Layer3D _layer;

        #region Layers

        /// <summary>
        /// Layer that is used to draw sheet's layout.
        /// </summary>
        public Layer3D ViewLayer
        {
            get
            {
                // Each access scans the painting layers and adds a new Layer3D when none exists,
                // so the layer is never null here.
                return GetOrCreateLayer();
            }
        }

        public bool NeedRePaint
        {
            get
            {
                return ViewLayer.NeedsRePaint;
            }
            set
            {
                ViewLayer.NeedsRePaint = value;
            }
        }
        /// <summary>
        /// Gets the layer 'Layer3D' if not instantiated, creates one.
        /// </summary>
        public Layer3D GetOrCreateLayer()
        {
            _layer = GetLayer();
            if (_layer == null) _layer = CreateLayer();
            return _layer;
        }
        /// <summary>
        /// Gets the layer 'Layer3D' if it's inside the Layer Painting List.
        /// </summary>
        public Layer3D GetLayer()
        {
            return _layer = Painting.Layers.FirstOrDefault(l => l is Layer3D) as Layer3D;
        }
        /// <summary>
        /// Creates the layer 'Layer3D' forcefully even if it already exists.
        /// </summary>
        public Layer3D CreateLayer()
        {
            _layer = new Layer3D();
            Painting.Layers.Add(_layer);
            return _layer;
        }
        /// <summary>
        /// Handlers are forwarded to the layer. Creating a new layer later would not carry them
        /// over.
        /// </summary>
        public event Action<Matrix, Matrix, Matrix> DrawAction {
            add
            {
                if (ViewLayer != null)
                    ViewLayer.DrawAction += value;
            }
            remove
            {
                if (ViewLayer != null)
                    ViewLayer.DrawAction -= value;
            }
        }
        
        #endregion

        public Camera Camera
        {
            get
            {
                return ViewLayer.Camera;
            }
            set
            {
                ViewLayer.Camera = value;
            }
        }

        public override void Update(float timeInSec)
        {
            base.Update(timeInSec);
            // Only resizes the layer's bounds when the rendered size changes, to avoid resetting
            // them every frame.
            if (ViewLayer.CurrentBounds.Size() != RenderStyle.Size.ToVector2())
            {
                ViewLayer.CurrentBounds = new Rectangle(Point.Zero, RenderStyle.Rectangle.ToRectangle().Size);
            }
        }
    }
}
