/*
 * A render layer that draws one image, sized and aligned inside the rectangle it is given; Draw
 * goes straight to DrawLayer, and Update and Paint do nothing.
 */
namespace XEL.GUI.Layers
{
  using Microsoft.Xna.Framework;
  using Microsoft.Xna.Framework.Graphics;
  
  public class ImageLayer : RenderLayer
  {
    public ImageStyle Image { get; set; }
    
    public ImageLayer() : base()
    { }
    public ImageLayer(ImageLayer toCopy) : base(toCopy)
    {
      this.Image = toCopy.Image;
    }
    public override RenderLayer Copy()
    {
      return new ImageLayer(this);
    }
    public override void Update()
    { }
    public override void Paint()
    { }
    public override void Draw(Rectangle rect)
    {
      this.DrawLayer(rect);
    }
    public override void DrawLayer(Rectangle rect)
    {
      Texture2D texture = null;
      
      // An explicit texture wins over a named one, and a name not found in the sprite assets
      // leaves nothing to draw.
      if (this.Image.Texture != null) texture = this.Image.Texture;
      else if (!string.IsNullOrEmpty(this.Image.Name))
        if (Xel.Assets.Sprites.ContainsKey(this.Image.Name))
          texture = Xel.Assets.Sprites[this.Image.Name];
        
      // Drawing is skipped when the texture or its graphics device has been disposed.
      if (texture != null && !texture.IsDisposed && !texture.GraphicsDevice.IsDisposed)
      {
        Vector2 size = this.Image.Size.ToVector2(rect.Width, rect.Height);
        // Half the size is added to the position because the origin is the texture centre: a rect
        // at (100, 50), size 40 × 20 and offset (0, 0) put the centre at (120, 60), so the image
        // spans 100–140 across.
        Vector2 dOffset = LayerDrawingHelp.GetAlignment(this.Image.Position, size, rect);
        
        // Drawn about the image's centre, so the angle turns it in place.
        Xel.Graphics.SpriteBatch.Draw(texture,
                                      new Rectangle(rect.X + (int)(dOffset.X + size.X / 2), rect.Y + (int)(dOffset.Y + size.Y / 2), (int)size.X, (int)size.Y),
                                      null, this.Image.Color.ToXNA(), MathExtensions.ToRadians(this.Image.Angle),
                                      new Vector2(texture.Width / 2f, texture.Height / 2f), SpriteEffects.None, 0f);
      }
    }
  }
}
