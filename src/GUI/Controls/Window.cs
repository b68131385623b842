using System.Collections.Generic;
using Microsoft.Xna.Framework.Input;

namespace XEL.GUI.Controls
{
  public class Window : Panel
  {
    public static readonly string TITLE_BAR_GROUP = "window-title";
    public static readonly string EXIT_BUTTON_ID = "window-exit";
    public static readonly string CONTAINER_GROUP = "window-container";

    ///<summary>The title of this window. Will apply to the title bar, if any.</summary>
    public string Title {
      // With no title bar ever built this returns empty; one switched off keeps its title.
      get { return (TitleBar != null) ? TitleBar.Text : string.Empty; }
      set { 
        // If the title bar is switched on but not built yet, it is created first so the text isn't
        // lost.
        if (UseTitleBar && TitleBar == null) { UpdateTitleBar(); }
        if (TitleBar != null) {
          TitleBar.Text = value;
        }
      }
    }
    ///<summary>Optional exit button reference</summary>
    public Button ExitButton { get; protected set; }
    ///<summary>Optional title bar reference </summary>
    public Label TitleBar { get; protected set; }
    ///<summary>Content-container reference, to which child controls will be attached and laid out (as opposed to directly to the Window, since it has a title bar as well!</summary>
    public Panel Container { get; protected set; }

    private bool _useTitleBar = true;
    public bool UseTitleBar {
      get { return _useTitleBar; }
      set { _useTitleBar = value; UpdateTitleBar();  }
    }

    /// <summary>
    /// Updates the title bar based on what <see cref="UseTitleBar"/> is set to
    /// </summary>
    protected void UpdateTitleBar()
    {
      // Looks for an existing title bar by its group, so switching it on twice doesn't add a
      // second one.
      var attachedTitleBar = ControlSelector.Parse("." + TITLE_BAR_GROUP).Get(this);

      if (UseTitleBar && attachedTitleBar == null) {
        // A title bar switched off earlier is put back, so its title and exit button are kept.
        if (TitleBar != null) base.Add(TitleBar); else AddTitleBar();
        // The container moves down below the title bar and its height becomes 100% minus that
        // offset, so it still fills the rest of the window.
        Container.Style.Y = TitleBar.CascadedStyle.Height;
        Container.Style.Height = new Scalar(1f, 0f) - Container.Style.Y;

      } else if (!UseTitleBar && attachedTitleBar != null) {
        // Remove the TitleBar
        base.Remove(attachedTitleBar);
        // Adjust the container
        Container.Style.Location = 0f;
        Container.Style.Height = new Scalar(1f, 0f);
      }
    }

    public Window()
    {
      Style.DragMove = true;
      Draggable = true;
      Focusable = true;

      Container = new Panel()
      {
        Group = CONTAINER_GROUP
      };
      
      Container.Style.Location = 0f;
      Container.Style.Width = new Scalar(1f, 0f);
      Container.Style.Height = new Scalar(1f, 0f);
      
      // Here base.Add puts the container on the window directly; this class's Add sends controls
      // into the container.
      base.Add(Container);

      // wire up the event behavior
      Events.WhileDrag += ctrl => ctrl.FlagCascadedOnAllBelow();
      // Bring it to the front on focus
      Events.OnFocus += ctrl => {
        // Removing the control and adding it back makes it the parent's last child, which brings
        // it to the front. This assumes the window already has a parent.
        var parent = ctrl.Parent;
        ctrl.Remove();
        parent.Add(ctrl);
      };

    }

    public override Control Add(Control c)
    {
      return Container.Add(c);
    }

    public override Control Remove(Control c)
    {
      // Removes from the container and from the window itself, so this works for content children
      // and for direct children.
      var output = Container.Remove(c);
      base.Remove(c);
      return output;
    }

    /// <summary>
    /// Adds the title bar.
    /// </summary>
    protected virtual void AddTitleBar()
    {
      TitleBar = new Label
      {
        Group = TITLE_BAR_GROUP
      };
      
      TitleBar.Style.Width = new Scalar(1f, 0f);
      TitleBar.Style.MouseThrough = true;

      // Add any title bar buttons
      AddExitButton();

      // add the title bar last
      base.Add(TitleBar);
    }

    /// <summary>
    /// Adds an exit button to the window
    /// </summary>
    protected virtual void AddExitButton()
    {
      ExitButton = new Button
      {
        Name = EXIT_BUTTON_ID,
        Group = Button.CANCEL_BUTTON_GROUP
      };
      
      // OnClick cancel the window dialog (and destroy it)
      ExitButton.Events.OnLeftClick += ctrl => Destroy();
      TitleBar.Add(ExitButton);
    }

  }
}
