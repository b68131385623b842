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
      
      // An explicit texture wins over the named sprite; a name missing from the sprite table
      // leaves nothing drawn rather than throwing.
      if (this.Image.Texture != null) texture = this.Image.Texture;
      else if (!string.IsNullOrEmpty(this.Image.Name))
        if (Xel.Assets.Sprites.ContainsKey(this.Image.Name))
          texture = Xel.Assets.Sprites[this.Image.Name];
        
      // Skips textures whose own or device's resources were disposed, e.g. after a device reset.
      if (texture != null && !texture.IsDisposed && !texture.GraphicsDevice.IsDisposed)
      {
        Vector2 size = this.Image.Size.ToVector2(rect.Width, rect.Height);
        // Size resolves against the target rect, e.g. 50% of a 200-wide rect gives 100; the
        // alignment offset is then added to the rect origin.
        Vector2 dOffset = LayerDrawingHelp.GetAlignment(this.Image.Position, size, rect);
        
        Xel.Graphics.SpriteBatch.Draw(texture,
                                      new Rectangle(rect.X + (int)dOffset.X, rect.Y + (int)dOffset.Y, (int)size.X, (int)size.Y),
                                      this.Image.Color.ToXNA());
      }
    }
  }
}
