/*
 * Holds an ordered list of render layers and drives them through Update, Paint and Draw. Paint
 * asks each layer to paint; when CacheEntireStack is set and any layer painted, it redraws all
 * visible layers into the stack's own cache texture. Draw then either draws that cached texture or
 * draws each visible layer live, offset by the container's position. Lookups by index, name or
 * type scan the list in order and return the first match. Dispose releases every layer and then
 * the cache.
 */
using System.Collections.Generic;
using System.Linq;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace XEL.GUI.Layers
{
	/*
		Stack of multiple layers. 
		
		Can choose whether they're all combined into a single target.
	 */
	public class PaintLayerStack
	{
		//Layers in order
		public List<RenderLayer> Layers;

		public bool CacheEntireStack = false;
		/// <summary>
		/// True when at least one layer set its flag during its most recent Paint call, so the
		/// stack reports painting if any single layer repainted.
		/// </summary>
		internal bool PaintedThisFrame
		{
			get
			{
				for (int i = 0; i < Layers.Count; i++)
				{
					if (Layers[i].PaintedThisFrame)
						return true;
				}
				return false;
			}
		}

		//Good for copying, or initialising from self-made layer names 
		public PaintLayerStack(PaintLayerStack toCopy)
			: this(toCopy.Layers)
		{
		}
		public PaintLayerStack(params RenderLayer[] layers)
			: this(layers.ToList())
		{
		}
		public PaintingCache Cache = new PaintingCache();

		public PaintLayerStack(List<RenderLayer> layers)
		{
			CopyLayers(layers);
		}

		/// <summary>
		/// Replaces the whole list and stores what each layer's Copy returns, not the passed-in
		/// layers, so this stack's layers are not the caller's instances.
		/// </summary>
		public void CopyLayers(IEnumerable<RenderLayer> layers)
		{
			Layers = new List<RenderLayer>();
			foreach (var element in layers)
			{
				Layers.Add(element.Copy());
			}
		}
		//Utility
		public RenderLayer this[int i]
		{
			get
			{
				return Layers[i];
			}

			set
			{
				Layers[i] = value;
			}
		}
		public RenderLayer this[string name]
		{
			get
			{
				return Get(name);
			}
		}
		/// <summary>
		/// Linear scan in list order; with duplicate names the first wins, and null comes back when
		/// nothing matches.
		/// </summary>
		public RenderLayer Get(string name)
		{
			for (int i = 0; i < Layers.Count; i++)
			{
				if (Layers[i].Name == name)
					return Layers[i];
			}
			return null;
		}

		public T Get<T>(string name)
			where T : RenderLayer
		{
			for (int i = 0; i < Layers.Count; i++)
			{
				if (Layers[i] is T && Layers[i].Name == name)
					return (T)Layers[i];
			}
			// T is constrained to RenderLayer, a class, so default(T) here is null.
			return default(T);
		}

		public T Get<T>()
			where T : RenderLayer
		{
			for (int i = 0; i < Layers.Count; i++)
			{
				if (Layers[i] is T)
					return (T)Layers[i];
			}
			return default(T);
		}

		public List<T> GetAll<T>()
			where T : RenderLayer
		{
			List<T> list = new List<T>();
			for (int i = 0; i < Layers.Count; i++)
			{
				if (Layers[i] is T)
					list.Add((T)Layers[i]);
			}

			return list;
		}

		public void Update()
		{
			for (int i = 0; i < Layers.Count; i++)
			{
				Layers[i].Update();
			}
		}

		public void Paint(Rectangle container)
		{
			bool render = false;

			for (int i = 0; i < Layers.Count; i++)
			{
				Layers[i].Paint();
				// Once any layer paints, render stays true for the rest of the loop.
				render |= Layers[i].PaintedThisFrame;
			}

			if (CacheEntireStack)
			{
				//Only draw to the render target if something was actually painted
				if (render && container.Width > 0 && container.Height > 0)
					DrawToCache(container);
			}
		}

		public virtual void DrawToCache(Rectangle bounds)
		{
			var gd = Xel.Graphics.Device;

			Cache.Texture = gd.DrawToTexture(Cache.Target, bounds.Width, bounds.Height, () =>
				{
					// bounds is a struct parameter captured by this lambda, so zeroing X and Y
					// changes only the copy used inside the texture. A container at (50,40) sized
					// 200x100 gives a 200x100 texture with layers drawn from (0,0).
					bounds.X = 0;
					bounds.Y = 0;

					Xel.Graphics.SpriteBatch.Begin(SpriteSortMode.Deferred, BlendState.AlphaBlend);
					DrawLayers(bounds);
					Xel.Graphics.SpriteBatch.End();
				});

			Cache.NeedsPaint = false;
		}

		public void Draw(Rectangle container)
		{
			// The cached texture is used only when caching is requested and the cache is active
			// and valid; otherwise the layers are drawn live.
			if (CacheEntireStack && Cache != null && Cache.Active && Cache.IsValid)
			{
				Cache.Draw(container);
				return;
			}
			DrawLayers(container);
		}

		/// <summary>
		/// Each layer draws at its own bounds, which are relative to the control's rectangle.
		/// </summary>
		public void DrawLayers(Rectangle rect)
		{
			for (int i = 0; i < Layers.Count; i++)
			{
				if (!Layers[i].Visible)
					continue;
				Rectangle bounds = Layers[i].CurrentBounds;
				// Layer bounds are offsets inside rect: rect at (10,20) with layer bounds
				// (5,5,30,30) draws at (15,25,30,30).
				Layers[i].Draw(new Rectangle(rect.X + bounds.X, rect.Y + bounds.Y, bounds.Width, bounds.Height));
			}
		}

		public void Dispose()
		{
			for (int i = 0; i < Layers.Count; i++)
			{
				Layers[i].Dispose();
			}

			if (Cache != null)
				Cache.Dispose();
		}
	}
}
