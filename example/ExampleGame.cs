/*
 * Starts the XEL example game and builds one screen of controls in LoadContent. LoadContent
 * creates the GUI manager, gives it a theme and then sets the screen that BuildScreen returns.
 * BuildScreen places each control at a fixed rectangle through Place and wires a few events
 * between them. Each frame, Update reads the keyboard before running the GUI with Xel.DeltaTime,
 * and Draw paints the GUI, clears the back buffer and then draws the GUI over it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using XEL;
using XEL.GUI;
using XEL.GUI.Controls;
using XEL.GUI.Debug;

namespace XEL.Example
{
    /// <summary>
    /// The library's example: a game that starts XEL, builds one screen of controls and runs the GUI.
    /// </summary>
    public class ExampleGame : XELGame
    {
        /// <summary>
        /// The field lets the prompt's response handler, which is attached later inside
        /// BuildScreen, write into this label.
        /// </summary>
        public Label Message;

        protected override void LoadContent()
        {
            base.LoadContent();
            Xel.GUI = new GUIManager();
            // Each StyleDefinition pairs one Style with the selectors it applies to. A "$"
            // selector names a control type, as ControlSelector.Parse("$Button") shows in the
            // tests, where it picks out the buttons of a dialog.
            Xel.GUI.Theme = new Theme(
                new StyleDefinition(new Style { TextColor = HSL.White, FontSize = 12 }, ""),
                new StyleDefinition(new Style { BackColor = HSL.Gray25, Padding = 4 }, "$Button", "$DropDownMenu", "$TextBox", "$ListView", "$Window", "$DialogWindow", "$ControlDebugWindow", "$ProgressBarX"),
                new StyleDefinition(new Style { BackColor = HSL.Gray50 }, "$CheckBox", ".slider-track"),
                new StyleDefinition(new Style { BackColor = HSL.Azure }, "$Button:Hover", "$CheckBox:Checked", "$ListItem:Select", "$Grip", ".window-title"),
                new StyleDefinition(new Style { ForeColor = HSL.Azure }, "$ProgressBarX"),
                new StyleDefinition(new Style { Height = 24 }, ".window-title"),
                new StyleDefinition(new Style { X = Scalar._100 - 22, Y = 2, Width = 20, Height = 20, BackColor = HSL.Red }, "#window-exit"));
            // The screen is set only after the GUI manager and its theme exist, because
            // BuildScreen works through Xel.GUI-independent controls but the manager must be ready
            // to receive them.
            Xel.GUI.Screen = BuildScreen();
        }

        public Screen BuildScreen()
        {
            var screen = new Screen();
            Message = Place(screen, new Label { Text = "Hello from XEL" }, 20, 20, 300, 24);
            var button = Place(screen, new Button { Text = "Ask a question" }, 20, 50, 160, 28);
            // Each click opens a new prompt and attaches a new response handler to that prompt.
            button.Events.OnLeftClick += c =>
            {
                var prompt = DialogWindow.Prompt(screen, "Question", "What is your name?", 400, 200);
                // Response holds the text of the button that was pressed, as the dialog test shows
                // with "Cancel". Typing Ann and pressing Cancel therefore sets the label to
                // "Cancel: Ann".
                prompt.Events.OnDialogResponse += d => Message.Text = prompt.Response + ": " + prompt.PromptBox.Text;
            };
            Place(screen, new TextBox { Text = "Type here" }, 20, 90, 200, 28);
            Place(screen, new CheckBox { Text = "Check me" }, 20, 130, 120, 24);
            var slider = Place(screen, new SliderX(), 20, 170, 200, 30);
            var bar = Place(screen, new ProgressBarX(), 20, 210, 200, 20);
            // The bar's value is copied from the slider on each of the slider's updates, so the
            // bar follows a drag without a separate change event.
            slider.Events.OnUpdate += c => bar.Value = slider.Value;
            var menu = Place(screen, new DropDownMenu { Text = "Pick one" }, 20, 250, 160, 28);
            menu.SetItemHeight(24);
            foreach (var item in new[] { "Red", "Green", "Blue" })
                menu.AddItem(item);
            var list = Place(screen, new ListView(), 260, 20, 200, 150);
            // Scrolling and single selection are set on the list's own Style rather than in the
            // theme.
            list.Style.OverflowY = OverflowMode.Scroll;
            list.Style.SelectionMode = SelectionMode.Single;
            list.SetItemHeight(24);
            for (int i = 1; i <= 20; i++)
                list.AddItem("Item " + i);
            var window = Place(screen, new Window { Title = "A window" }, 500, 20, 260, 240);
            var canvas = new Canvas();
            canvas.Style.Width = Scalar._100;
            canvas.Style.Height = Scalar._100;
            // The canvas calls its DrawAction with world, view and projection matrices, and the
            // sphere is drawn with those same matrices.
            canvas.DrawAction += (world, view, projection) => Draw3D.Sphere(Color.Orange, 12, 12, 1f, world, view, projection, true);
            window.Add(canvas);
            return screen;
        }

        /// <summary>
        /// The method is generic so that callers get the control back as its own type, such as
        /// Button or SliderX, and can attach events without a cast. It sets the rectangle before
        /// adding the control to its parent.
        /// </summary>
        static T Place<T>(Control parent, T control, float x, float y, float width, float height) where T : Control
        {
            control.Style.Rectangle = new ScalarRectangle(x, y, width, height);
            parent.Add(control);
            return control;
        }

        protected override void Update(GameTime gameTime)
        {
            base.Update(gameTime);
            var keys = Xel.Input.Keyboard;
            if (keys.WasPressed(Keys.Escape))
                Exit();
            // F1 switches the GUI's performance display on or off.
            if (keys.WasPressed(Keys.F1))
                Xel.GUI.ShowPerformance = !Xel.GUI.ShowPerformance;
            // Each press of F2 adds another debug window to the current screen.
            if (keys.WasPressed(Keys.F2))
                Xel.GUI.Screen.Add(new ControlDebugWindow());
            // The GUI runs after the key checks, so a window added by F2 in this frame takes part
            // in the same update.
            Xel.GUI.Update(Xel.DeltaTime);
        }

        protected override void Draw(GameTime gameTime)
        {
            // Paint is called before Clear, and Draw after it, so the GUI lands on top of this
            // frame's background colour.
            Xel.GUI.Paint();
            GraphicsDevice.Clear(new Color(30, 30, 40));
            Xel.GUI.Draw();
            base.Draw(gameTime);
        }

        public static void Main()
        {
            // The using block disposes the game once Run returns.
            using (var game = new ExampleGame())
                game.Run();
        }
    }
}
