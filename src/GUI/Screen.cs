/*
 * A root control whose rectangle starts at the origin and is kept at EnforcedScreenSize, which
 * defaults to the GUI manager's screen size and can be overridden.
 */
namespace XEL.GUI
{
  using Microsoft.Xna.Framework;
  
  public class Screen : Control
  {
    public Theme Theme;
    public ScreenAnchor Instantiator;
    
    public Screen()
    {
      this.Instantiator = new ScreenAnchor(this.GetType());
      this.Theme = new Theme();
      this.Style = new Style()
      {
        Rectangle = new ScalarRectangle((Scalar2)0f, this.EnforcedScreenSize)
      };
    }
    public virtual Scalar2 EnforcedScreenSize { get { return GUIManager.ScreenSize; } }
    
    public override void Update(float timeInSec)
    {
      // The size is checked on each update, so a change of screen size resizes the screen and
      // flags the styles below before the base update runs.
      if (this.EnforcedScreenSize != this.Style.Size)
      {
        this.Style.Size = this.EnforcedScreenSize;
        this.FlagStylesOnAllBelow();
      }
      base.Update(timeInSec);
    }
    public virtual void Draw()
    {
      this.Draw(default(ScalarRectangle?));
    }
  }
}
