using System;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI.Layers
{
	public class Layer3D : CachedLayer
	{
		private Model _model;
		private Action<Matrix, Matrix, Matrix> _drawAction;

		public Model Model
		{
			get
			{
				return _model;
			}
			set
			{
				_model = value;
				// Changing the model or the draw action forces a cache repaint.
				NeedsRePaint = true;
			}
		}
		public Action<Matrix, Matrix, Matrix> DrawAction
		{
			get
			{
				return _drawAction;
			}
			set
			{
				_drawAction = value;
				NeedsRePaint = true;
			}
		}

		//Used to cache painting
		public bool NeedsRePaint
		{
			get
			{
				return Cache.NeedsPaint;
			}
			set
			{
				Cache.NeedsPaint = value;
			}
		}

		//Control how it applies itself to the scene

		public Camera Camera = new Camera()
		{
			Up = Vector3.Up,
			Forward = Vector3.Forward,
			Position = Vector3.Backward * 10f, //So it can actually reasonbly see things other than the center
		};

		public Transform World = Transform.Identity;
		public TransformRates WorldRate;


		//Optimising
		public bool RePaintConstantly = false;

		public Layer3D()
		{
			DrawOrder = 3; //Draw last
		}

		public Layer3D(Layer3D toCopy)
			: base(toCopy)
		{
			DrawOrder = toCopy.DrawOrder;

			Camera = toCopy.Camera;
			Model = toCopy.Model;

			DrawAction = toCopy.DrawAction;
			World = toCopy.World;
			WorldRate = toCopy.WorldRate;
			RePaintConstantly = toCopy.RePaintConstantly;
		}

		public override void Update()
		{
			base.Update();

			// Scaling by delta time keeps movement independent of frame rate.
			World += WorldRate * Xel.DeltaTime;

			//Allow it to lazily move while not being optimised to update.
			if (RePaintConstantly)
				Cache.NeedsPaint = true;
		}
		public override void DrawLayer(Rectangle bounds)
		{
			// Nothing is drawn into an area with no width or no height.
			if (bounds.Width <= 0 || bounds.Height <= 0) return;

			var tempPort = new Viewport(bounds);

			// The old viewport is kept and restored afterwards, so later drawing uses the full
			// previous area again.
			var old = Xel.Graphics.Device.SwapViewports(tempPort); //Only necessary if you're taking the 3D out from being the entire screen

			Camera.SetSize(tempPort);
			// The custom action runs before the model, so the model draws over whatever it
			// renders.
			CustomDraw();

			DrawModel();

			Xel.Graphics.Device.SwapViewports(old); //Only necessary if you're taking the 3D out from being the entire screen
		}

		private void DrawModel()
		{
			if (Model != null)
			{
				// States are set before every model draw because sprite drawing around this layer
				// sets its own states.
				Xel.Graphics.Device.RasterizerState = RasterizerState.CullClockwise;
				Xel.Graphics.Device.BlendState = BlendState.Opaque;
				Xel.Graphics.Device.DepthStencilState = DepthStencilState.Default;

				foreach (var mesh in Model.Meshes)
				{
					foreach (BasicEffect effect in mesh.Effects)
					{
						effect.EnableDefaultLighting();

						effect.View = Camera.View;
						effect.Projection = Camera.Projection;
						// Order is scale, then rotation, then the mesh's bone transform, then
						// translation. The model therefore spins about its own origin before it is
						// moved.
						effect.World = World.ScaleMatrix * World.RotationMatrix * Model.Bones[mesh.ParentBone.Index].Transform * World.TranslationMatrix;
					}
					mesh.Draw();
				}
			}
		}
		private void CustomDraw()
		{
			if (DrawAction != null)
				DrawAction(World.ToMatrix(), Camera.View, Camera.Projection);
		}
		public override RenderLayer Copy()
		{
			return new Layer3D(this);
		}
	}
}
