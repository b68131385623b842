/*
 * Builds dialogs on top of Window. The Alert, YesNo and Prompt factories size the window, add a
 * 50-unit button strip at the bottom and a scrolling message above it, and add their buttons. When
 * given a parent, they add a full-screen back cover and then the window to it, and center the
 * window. SetupButtonArea must run before any button is added. Clicking a button stores its text
 * in Response, which raises DialogResponse, and then destroys the window and its cover.
 */
using System;


namespace XEL.GUI.Controls
{
  /// <summary>
  /// A standard dialog window, oriented around prompts and yes/no choices
  /// </summary>
  public class DialogWindow : Window
  {
    public Label MessageLabel;
    public Panel ButtonArea;
    public Panel ContentArea;
    public TextBox PromptBox;
    protected string _response;
    private Control BackCover;
    public string Response { 
      get { return _response; } 
      // The value is stored before the event is invoked, so DialogResponse handlers read the new
      // Response from the window passed to them.
      set { _response = value; Events.Invoke("DialogResponse", this); }
    }
    /// <summary>
    /// True only for "yes" or "ok" in any casing, which is what the Yes and OK buttons store; "No"
    /// and "Cancel" give false.
    /// </summary>
    public bool ResponseBool { get { return _response.Equals("yes", StringComparison.OrdinalIgnoreCase) || _response.Equals("ok", StringComparison.OrdinalIgnoreCase); } }

    public static readonly string MESSAGE_GROUP = "dialog-message-label";
    public static readonly string BUTTON_AREA_GROUP = "dialog-button-area";
    public static readonly string CONTENT_AREA_GROUP = "dialog-content-area";
    public DialogWindow()
      : base()
    {
    }

    /// <summary>
    /// Makes a screen-sized, half-faded black control with MouseThrough off, so clicks stop at it
    /// instead of reaching controls beneath. The factories add it to the parent just before the
    /// window. The field keeps the latest cover so Destroy can remove it.
    /// </summary>
    public Control CreateBackCover()
    {
      BackCover = new Control 
      {
        Name = "dialog-back-cover"
      };
      BackCover.Style.MouseThrough = false;
      BackCover.Style.Location = Scalar2.Zero;
      BackCover.Style.Size = GUIManager.ScreenSize;

      BackCover.LayoutMode = LayoutMode.Absolute;
      BackCover.Style.BackColor = HSL.Black.Fade(-0.5f);
      return BackCover;
    }

    /// <summary>
    /// Creates a subpanel to which other child controls, besides buttons and the message, can be added
    /// </summary>
    /// <param name="height">The content area's final height</param>
    public void SetupContentArea(Scalar height)
    {
      ContentArea = new Panel
      {
        Group = CONTENT_AREA_GROUP
      };

      ContentArea.Style.X = (Scalar)0;
      ContentArea.Style.Y = (Scalar)0;
      ContentArea.Style.Width = Scalar._100;
      ContentArea.Style.Height = height;
      // Only when a message exists, the label gives up the content area's height and the content
      // area moves below it. For example, a 200-high label with an 80-high area becomes 120 high,
      // with the area at Y 120. Call this after SetupMessage for that to happen.
      if (MessageLabel != null) {
        MessageLabel.Style.Height -= ContentArea.Style.Height;
        ContentArea.Style.Y += MessageLabel.Style.Height;
      }
      Add(ContentArea);
    }

    /// <summary>
    /// Creates the button subpanel
    /// </summary>
    public void SetupButtonArea()
    {
      ButtonArea = new Panel
      {
        Group = BUTTON_AREA_GROUP
      };

      ButtonArea.Style.X = (Scalar)0;
      ButtonArea.Style.Y = Scalar._100 - (Scalar)50;
      ButtonArea.Style.Width = Scalar._100;
      ButtonArea.Style.Height = (Scalar)50;
      Add(ButtonArea);
    }

    public void SetupMessage(string message)
    {
      var scrollPanel = new Panel();
      scrollPanel.Style.Location = Scalar2.Zero;
      scrollPanel.Style.Width = Scalar._100;
      // Stops 50 units short of the bottom, leaving exactly the strip that SetupButtonArea places
      // the buttons in.
      scrollPanel.Style.Height = Scalar._100 - (Scalar)50;
      scrollPanel.Style.OverflowY = OverflowMode.Scroll;
      
      MessageLabel = new Label 
      {
        Text = message,
        Group = MESSAGE_GROUP
      };
      MessageLabel.Style.Location = Scalar2.Zero;
      MessageLabel.Style.TextWrap = true;
      MessageLabel.Style.Width = Scalar._100;
      MessageLabel.Style.TextAlignVert = VerticalAlign.Top;
       
      TextScrolling.AddSetHeightOnTextChange(MessageLabel);
      scrollPanel.Add(MessageLabel);
      Add(scrollPanel);
    }
    
    public void Setup(string title, Scalar width, Scalar height)
    {
      Style.Width = width;
      Style.Height = height;
      Title = title;
    }

    /// <summary>
    /// Needs Parent set and the size from Setup. For example, a 300-wide dialog in an 800-wide
    /// parent gets X = (800 - 300) / 2 = 250.
    /// </summary>
    public void Center()
    {
      // position the dialog in the center of the parent
      Style.X = (Parent.DisplayRectangle.Width - Style.Width) / 2f;
      Style.Y = (Parent.DisplayRectangle.Height - Style.Height) / 2f;
    }

    public static DialogWindow Alert(Control parent, string title, string message, Scalar width, Scalar height)
    {
      var window = new DialogWindow();
      window.Setup(title, width, height);

      window.SetupButtonArea();
      window.SetupMessage(message);

      window.AddOKButton();

      if (parent != null) {
        parent.Add(window.CreateBackCover());
        parent.Add(window);
        window.Center();
      }
      return window;
    }

    public static DialogWindow YesNo(Control parent, string title, string message, Scalar width, Scalar height)
    {
      var window = new DialogWindow();
      window.Setup(title, width, height);

      window.SetupButtonArea();
      window.SetupMessage(message);

      window.AddYesButton();
      window.AddNoButton();
      if (parent != null) {
        parent.Add(window.CreateBackCover());
        parent.Add(window);
        window.Center();
      }
      return window;
    }

    public static DialogWindow Prompt(Control parent, string title, string message, Scalar width, Scalar height)
    {
      var window = new DialogWindow();
      window.Setup(title, width, height);

      window.SetupButtonArea();
      window.SetupMessage(message);
      
      window.Add(window.PromptBox = new TextBox());
      window.PromptBox.Style.Width = Scalar._50;
      window.PromptBox.Style.Height = (Scalar)30;
      window.PromptBox.Style.X = Scalar._25;
      // Centered both ways: 50% wide starting at 25%, and its 30-unit height straddles the middle,
      // starting 15 units above 50%.
      window.PromptBox.Style.Y = Scalar._50 - window.PromptBox.Style.Height / 2f;
      window.PromptBox.Focus();

      window.AddOKButton();
      window.AddCancelButton();
      if (parent != null) {
        parent.Add(window.CreateBackCover());
        parent.Add(window);
        window.Center();
      }

      return window; 
    }

    /// <summary>
    /// Centers the row of direct button children with 10-unit gaps between them but none after the
    /// last. Buttons 60 and 80 wide total 60 + 10 + 80 = 150. In a 400-wide strip the first starts
    /// at (400 - 150) / 2 = 125 and the second at 195.
    /// </summary>
    public void ArrangeButtons()
    {
      var buttons = ControlSelector.Parse("$Button").FilterDirect(ButtonArea);
      Scalar totalWidth = (Scalar)0;
      for (int i = 0; i < buttons.Count; i++) {
        totalWidth += buttons[i].Style.Width + (Scalar)((i < buttons.Count - 1) ? 10 : 0);
      }

      Scalar currentX = (Scalar._100 - totalWidth) / 2f;

      for (int i = 0; i < buttons.Count; i++) {
        buttons[i].Style.X = currentX;
        // A Y of 10 centers the 30-high buttons in the 50-high strip.
        buttons[i].Style.Y = (Scalar)10;
        currentX += buttons[i].Style.Width + (Scalar)10;
      }
    }

    public Button AddOKButton()
    {
      var button = AddButton("OK");
      button.Group = Button.ACCEPT_BUTTON_GROUP;
      return button;
    }

    public Button AddYesButton()
    {
      var button = AddButton("Yes");
      button.Group = Button.ACCEPT_BUTTON_GROUP;
      return button;
    }

    /// <summary>
    /// Unlike OK, Yes and Cancel, the No button gets no group.
    /// </summary>
    public Button AddNoButton()
    {
      return AddButton("No");
    }

    public Button AddCancelButton()
    {
      var button = AddButton("Cancel");
      button.Group = Button.CANCEL_BUTTON_GROUP;
      return button;
    }

    public Button AddButton(string text)
    {
      var button = new Button
      {
        Text = text
      };
      ButtonArea.Add(button);
      // Width is the measured text width plus 28 units of padding.
      button.Style.Width = (Scalar)(XEL.GUI.Layers.TextLayer.Measure(button.CascadedStyle.Text.SFont, text, false, 100f, 1f).X + 28f);
      button.Style.Height = (Scalar)30;
      // The clicked button's text becomes the response, for example "Cancel", and the window is
      // destroyed only after DialogResponse handlers have run.
      button.Events.OnLeftClick += ctrl => { Response = (ctrl as Label).Text; Destroy();  };
      ArrangeButtons();
      return button;
    }

    public override void Destroy()
    {
      // The back cover lives in the parent, not in the window, so it has to be destroyed
      // separately.
      base.Destroy();
      if (BackCover != null) { BackCover.Destroy(); }
    }
  }
}
