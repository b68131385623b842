/*
 * Holds the one current Screen and drives its update, paint and draw each frame. It also keeps a
 * history of screens left behind, so Back and GoToHistory can rebuild them. Building a manager
 * registers it as the shared instance for input, controls and the Xel facade, and hooks window
 * resizes. Screen swaps, Paint and Draw take the same lock, so a swap waits for a running paint or
 * draw to finish.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI
{
    public class GUIManager
    {
        public static System.Threading.Thread EnforcedGUIThread;

        /// <summary>
        /// Lock shared by the Screen setter, SwitchToScreenNoHistory, Paint and Draw.
        /// </summary>
        private object _noScreenChange = new object();
        private Screen _screen;
        public Screen Screen
        {
            get { return _screen; }
            set
            {
                lock (_noScreenChange)
                {
                    // The outgoing screen's Instantiator is recorded before the screen is
                    // destroyed. Assigning null does the same and leaves no current screen.
                    if(_screen != null)
                    {
                        History.Add(_screen.Instantiator);
                        _screen.Destroy();
                    }
                    _screen = value;
                }
            }
        }
        /// <summary>
        /// Entries are appended as screens are left, so the newest is last; GoToHistory counts back
        /// from the end.
        /// </summary>
        public List<ScreenAnchor> History = new List<ScreenAnchor>();

        public static float ScreenWidth
        {
            get
            {
                // Static passthroughs, so every manager reads and writes the same shared graphics
                // settings.
                return Xel.Graphics.ScreenWidth;
            }
            set
            {
                Xel.Graphics.ScreenWidth = value;
            }
        }
        public static float ScreenHeight
        {
            get
            {
                return Xel.Graphics.ScreenHeight;
            }
            set
            {
                Xel.Graphics.ScreenHeight = value;
            }
        }
        public static Vector2 ScreenSize
        {
            get
            {
                return new Vector2(ScreenWidth, ScreenHeight);
            }
            set
            {
                ScreenWidth = value.X;
                ScreenHeight = value.Y;
            }
        }

        public static SpriteFont DefaultFont
        {
            get
            {
                return Xel.Assets.DefaultFont;
            }
            set
            {
                Xel.Assets.DefaultFont = value;
            }
        }

        protected Theme _theme;
        public Theme Theme
        {
            get 
            {
                // Created on first read; assigning null makes the next read build a fresh Theme.
                if (_theme == null)
                    _theme = new Theme();
                return _theme;
            }
            set { _theme = value; }
        }

        protected Theme _sysTheme;
        public Theme SysTheme
        {
            get 
            {
                if (_sysTheme == null)
                    _sysTheme = new Theme();
                return _sysTheme; 
            }
            set { _sysTheme = value; }
        }

        private Control _focused;
        public Control FocusHolder
        {
            get { return _focused; }
            set { _focused = value; }
        }
        private Control _dragging;
        public Control DragTarget
        {
            get { return _dragging; }
            set 
            { 
                _dragging = value;
                // The start point is recorded only when a target is set; clearing the target to
                // null keeps the last start point.
                if (value != null)
                    DragStartPoint = Xel.Input.Mouse.Current.Point;
            }
        }

        public Point DragStartPoint { get; protected set; }

        public PerformanceDebugger Performance;
        public bool ShowPerformance = false;
        
        public ControlEvents GlobalEvents { get; set; }

        /// <summary>
        /// Gets or sets the visibility of the mouse cursor.
        /// </summary>
        public static bool ShowCursor
        {
            get
            {
                return Xel.Graphics.ShowGameMouse;
            }
            set
            {
                Xel.Graphics.ShowGameMouse = value;
            }
        }
        
        public GUIManager()
        {
            // A manager built before this one no longer follows window resizes.
            if (Xel.GUI != null)
                Xel.Game.Window.ClientSizeChanged -= Xel.GUI._OnWindowReSize;
            // Each new manager replaces the previous one as the shared instance.
            GUIInputListener.gui = this;
            Control.GUI = this;
            Xel.GUI = this;

            StyleMeta.LoadDefault();
            SysTheme = SystemTheme.Get();

            // The handler is removed when a later manager is built.
            Xel.Game.Window.ClientSizeChanged += _OnWindowReSize;
            // Update and Draw index monitors by "UpdateGUI" and "DrawGUI", so the debugger set
            // here needs both entries.
            Performance = new XELPerformanceDebugger();
        }

        private void _OnWindowReSize(object sender, EventArgs args)
        {
            // A resize with no screen is ignored. Otherwise the screen is resized to its
            // EnforcedScreenSize and all pending changes are applied at once.
            if (Screen == null)
                return;
            Screen.Style.Size = Screen.EnforcedScreenSize;
            Screen.ApplyAllChanges();
        }

        public virtual void Update(float timeInSec)
        {
            Performance.Update();
            Performance.monitors["UpdateGUI"].Start();
            if(Screen != null)
            {
                // The input listener watches the screen before Screen.Update runs in the same
                // frame.
                GUIInputListener.Watch(Screen);
                Screen.Update(timeInSec);
            }
            Performance.monitors["UpdateGUI"].Stop();
        }
        
        /// <summary>
        /// Needs a current screen; it flattens Screen through its ToList.
        /// </summary>
        public System.Collections.Generic.List<Control> GetActiveControls()
        {
            return Screen.ToList();
        }

        /// <summary>
        /// Unlike the Screen setter, the outgoing screen is destroyed without being added to
        /// History.
        /// </summary>
        public void SwitchToScreenNoHistory(Screen newScreen)
        {
            lock (_noScreenChange)
            {
                if (_screen != null)
                    _screen.Destroy();
                _screen = newScreen;
            }
        }
        public Screen GoToHistory(int stepsBack)
        {
            if(History != null)
            {
                // Example: with 3 entries, stepsBack 1 gives index 2 and stepsBack 2 gives index
                // 1. A stepsBack of 0 gives index 3, and more than 3 gives a negative index; both
                // throw below. A null entry at a valid index returns null without switching.
                int index = History.Count - stepsBack;
                if (index > -1 && index < History.Count)
                {
                    if (History[index] != null)
                    {
                        var old = Screen;
                        // The current screen is not added to History, and the entry used and those
                        // after it are dropped, so each Back walks one screen further back.
                        SwitchToScreenNoHistory(History[index].CreateScreen());
                        // With 3 entries and stepsBack 2, RemoveRange(1, 2) drops entries 1 and 2,
                        // and the returned value is the screen that was current before.
                        History.RemoveRange(index, stepsBack);
                        return old;
                    }
                }
                else
                {
                    throw new ArgumentOutOfRangeException("stepsBack", "value must be greater than 0 and less than or equal to number of screens visited.");
                }
            }
            return null;
        }
        public void Back()
        {
            // Guards the empty case, where GoToHistory(1) would compute index -1 and throw.
            if (History.Count > 0)
            {
                GoToHistory(1);
            }
        }
        
        public virtual void Paint()
        {
            lock (_noScreenChange)
            {
                if (Screen != null)
                    Screen.Paint();
            }
        }
        /// <summary>
        /// The performance overlay and the cursor are drawn after the screen, still under the lock.
        /// The cursor gets its own Begin2D/End2D pass at the current mouse position.
        /// </summary>
        public virtual void Draw()
        {
            lock (_noScreenChange)
            {
                Performance.monitors["DrawGUI"].Start();
                if (Screen != null)
                {
                    Screen.Draw();
                }
                Performance.monitors["DrawGUI"].Stop();

                if (ShowPerformance)
                    Performance.Draw();

                if (ShowCursor)
                {
                    Xel.Graphics.Begin2D();
                    Xel.Graphics.Cursor.Draw(Xel.Input.Mouse.Current.Vector2);
                    Xel.Graphics.End2D();
                }
            }
        }
    }
}
