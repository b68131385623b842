/*
 * Keeps a named set of display monitors in a dictionary, resets them once per frame and draws them
 * as a block that wraps at screen width. Update resets monitors flagged IsUpdate. Draw renders
 * every monitor in the dictionary's enumeration order and then resets the others, so draw-phase
 * timers keep what they gathered during drawing until it has been shown. The log writers pass the
 * header and each row to every monitor in that same order. The derived class registers a fixed set
 * of GUI pipeline timers and refreshes its FPS text before each draw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Microsoft.Xna.Framework;

namespace XEL.GUI
{
	public abstract class PerformanceDebugger
	{
		/// <summary>
		/// Names must be unique. Every Add method uses Dictionary.Add, which throws
		/// ArgumentException on a duplicate key, so AddFPS cannot be combined with another monitor
		/// already named "FPS".
		/// </summary>
		public Dictionary<String, DisplayMonitor> monitors = new Dictionary<String, DisplayMonitor>();
		/// <summary>
		/// Makes line-break keys distinct: "LineBreak0", then "LineBreak1", and so on.
		/// </summary>
		private Int64 LineBreak;
        /// <summary>
        /// Padding passed to each monitor's Measure call. The constructor sets 20 horizontally and
        /// 10 vertically.
        /// </summary>
        protected Vector2 Spacing;
        protected Vector2 StartPosition;

        protected PerformanceDebugger()
        {
            this.Spacing = new Vector2(20, 10);
        }
		public FPSMonitor AddFPS()
		{
            FPSMonitor monitor = new FPSMonitor("FPS");
            this.monitors.Add("FPS", monitor);
            return monitor;
		}
        public MonitorLineBreak AddLineBreak()
        {
            MonitorLineBreak monitor = new MonitorLineBreak("LineBreak" + this.LineBreak);
            this.monitors.Add("LineBreak" + this.LineBreak, monitor);
            this.LineBreak++;
            return monitor;
        }
        public TextMonitor AddText(string n)
        {
            TextMonitor monitor = new TextMonitor(n);
            this.monitors.Add(n, monitor);
            return monitor;
        }
        public TextMonitor AddText(string n, string measureText)
		{
            TextMonitor monitor = new TextMonitor(n, measureText);
            this.monitors.Add(n, monitor);
            return monitor;
		}
        public SpeedMonitor AddDrawTimer(string n)
		{
            // Clears IsUpdate so Update skips this timer. Draw resets it after it is rendered.
            SpeedMonitor monitor = this.AddTimer (n);
            monitor.IsUpdate = false;
            return monitor;
		}
        public SpeedMonitor AddTimer(string n)
		{
            SpeedMonitor monitor = new SpeedMonitor(n);
            this.monitors.Add(n, monitor);
            return monitor;
        }
        public ManualSpeedMonitor AddManualTimer(string n)
        {
            ManualSpeedMonitor monitor = new ManualSpeedMonitor(n);
            this.monitors.Add(n, monitor);
            return monitor;
        }
        public AdditiveMonitor AddDrawCounterTimer(string n)
        {
            AdditiveMonitor monitor = this.AddCounterTimer(n);
            monitor.IsUpdate = false;
            return monitor;
        }
        public AdditiveMonitor AddCounterTimer(string n)
        {
            AdditiveMonitor monitor = new AdditiveMonitor(n);
            this.monitors.Add(n, monitor);
            return monitor;
        }
        public CountMonitor AddCounter(string n)
        {
            CountMonitor monitor = new CountMonitor(n);
            this.monitors.Add(n, monitor);
            return monitor;
        }
        /// <summary>
        /// Monitors without IsUpdate are left alone here, because Draw resets them once their
        /// values have been displayed.
        /// </summary>
        public virtual void Update()
		{
			foreach(DisplayMonitor monitor in this.monitors.Values)
			{
				if(monitor.IsUpdate)
                {
                    monitor.Reset();
                }
			}
		}
        public void WriteToPerformanceLog(TextWriter log)
		{
			foreach(DisplayMonitor monitor in this.monitors.Values)
			{
				monitor.WriteToPerformanceLog(log);
			}
		}
        public void WriteHeaderToPerformanceLog(TextWriter log)
        {
            foreach (DisplayMonitor monitor in this.monitors.Values)
            {
                monitor.WriteHeaderToPerformanceLog(log);
            }
        }
        public virtual void Draw()
        {
            Xel.Graphics.SpriteBatch.Begin();
            Vector2 pos = this.StartPosition;
            // Walks by index with ElementAt so the following monitor is available for layout.
            // ElementAt on a dictionary enumerates from the start, so the cost grows with the
            // square of the monitor count.
            for (int i = 0; i < this.monitors.Count; i++)
            {
                KeyValuePair<String, DisplayMonitor> monitor = this.monitors.ElementAt(i);
                monitor.Value.Draw(Xel.Graphics.SpriteBatch, pos);
                // The last monitor has no successor, so the position is not advanced after it.
                if (i < this.monitors.Count - 1)
                {
                    KeyValuePair<String, DisplayMonitor> nextMonitor = this.monitors.ElementAt(i + 1);
                    pos = this.GetNextPosition(pos, monitor.Value, nextMonitor.Value);
                }
                if (!monitor.Value.IsUpdate)
                {
                    monitor.Value.Reset();
                }
            }
            Xel.Graphics.SpriteBatch.End();
        }
        public void SetMode(PerformanceMode mode)
        {
            foreach (DisplayMonitor monitor in this.monitors.Values)
            {
                monitor.Mode = mode;
            }
        }

        /// <summary>
        /// Puts the next monitor to the right of the current one if it fits, otherwise at
        /// StartPosition.X one row down by the current monitor's height. Example on a 1280-wide
        /// screen: at X=10, a current width of 100 and a next width of 80 give 110+80&lt;1280, so
        /// it stays on the row. If a wrapped row would pass ScreenHeight, StartPosition.Y drops by
        /// one. That leaves the returned position unchanged but lifts the whole block one pixel on
        /// each later frame until it fits.
        /// </summary>
        protected Vector2 GetNextPosition(Vector2 currentPos, DisplayMonitor current, DisplayMonitor next)
        {
            Vector2 pos;
            Vector2 currentSize = current.Measure(this.Spacing);
            Vector2 nextSize = next.Measure(this.Spacing);
            pos = currentPos;
            pos.X += currentSize.X;
            if ((pos.X + nextSize.X) < GUIManager.ScreenWidth)
                return pos;
            pos.X = StartPosition.X;
            pos.Y += currentSize.Y;
            if ((pos.Y + nextSize.Y) > GUIManager.ScreenHeight)
            {
                StartPosition.Y -= 1;
            }
            return pos;
        }

        public static Color GetPerformanceColor(float speed)
        {
            return PerformanceDebugger.GetPerformanceColor(speed, false);
        }

        /// <summary>
        /// Maps a timing to green→yellow→red: 0 is green, 8 is yellow and 16 or more is red, so 4
        /// gives lr 0.5, halfway from green to yellow. With fps set the scale flips: 0 is red, 30
        /// is yellow and 60 or more is green, so 45 gives lr 0.5 between yellow and green.
        /// </summary>
        public static Color GetPerformanceColor(float speed, bool fps)
        {
            Color color, red = new Color(255, 0, 0), yellow = new Color(255, 255, 0), green = new Color(0, 255, 0);
            float lr;
            if (!fps)
            {
                if (speed < 8)
                {
                    lr = speed / 8;
                    if (lr > 1)
                        lr = 1;
                    color = Color.Lerp(green, yellow, lr);
                }
                else
                {
                    lr = (speed - 8) / 8;
                    if (lr > 1)
                        lr = 1;
                    color = Color.Lerp(yellow, red, lr);
                }
            }
            else
            {
                if (speed > 30f)
                {
                    lr = (speed - 30) / 30;
                    if (lr > 1)
                        lr = 1;
                    color = Color.Lerp(yellow, green, lr);
                }
                else
                {
                    lr = speed / 30;
                    if (lr > 1)
                        lr = 1;
                    color = Color.Lerp(red, yellow, lr);
                }
            }
            return color;
        }
    }

    public class XELPerformanceDebugger : PerformanceDebugger
	{
		public XELPerformanceDebugger()
        {
            // The block starts at y 800. GetNextPosition moves it upward if rows run off the
            // bottom of the screen.
            this.StartPosition = new Vector2(10, 800);
            // The FPS value is a text monitor measured against "FPS: 000", so its width does not
            // depend on the current digits. Draw fills in the text.
            this.AddText("FPS", "FPS: 000");
            this.AddTimer("UpdateGUI");
            this.AddDrawTimer("DrawGUI");
            this.AddCounterTimer("Attachment");
            this.AddCounterTimer("StyleCopyToCascaded");
            this.AddCounterTimer("CascadedCopyToRenderStyle");
            this.AddCounterTimer("Layout");
            this.AddCounterTimer("Positioning");
            this.AddCounterTimer("Scalars");
            this.AddCounterTimer("ManageLayers");
            this.AddCounterTimer("UpdateControl");
            this.AddCounterTimer("UpdateEvent");
            this.AddCounterTimer("StyleStages");
            this.AddCounterTimer("PaintingUpdate");
            this.AddDrawCounterTimer("PaintControl");
            this.AddDrawCounterTimer("DrawControl");
		}

		public override void Draw()
		{
			// The indexer throws if "FPS" was removed. The "as" cast yields null if that key holds
			// a different monitor type, which skips the refresh.
			TextMonitor monitor = monitors ["FPS"] as TextMonitor;
			if (monitor != null) {
				monitor.Text = Xel.FPS.ToString ();
				monitor.Color = PerformanceDebugger.GetPerformanceColor (Xel.FPS, true);
			}
			base.Draw ();
		}
	}
}
