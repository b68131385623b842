using System.Diagnostics;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using System;
using System.IO;
using System.Reflection;

namespace XEL.GUI
{
    /// <summary>
    /// Reflection helpers that look up public members by name.
    /// </summary>
    public static class ReflectionHelp
    {
        /// <summary>
        /// Looked up once and reused by Rebox.
        /// </summary>
        private static MethodInfo cloneMethod = typeof(object).
            GetMethod("MemberwiseClone", BindingFlags.NonPublic | BindingFlags.Instance);

        /// <param name="type">The type of the class that has the field or property</param>
        /// <param name="obj">The instance belonging to the type</param>
        /// <param name="name">The name of the field or property</param>
        /// <returns>The value of the field or property from the object</returns>
        public static object GetFieldOrProperty(this Type t, object obj, string name)
        {
            // GetField and GetProperty with only a name find public members only. For static
            // members obj is ignored.
            FieldInfo finfo = t.GetField(name);
            if (finfo != null) return finfo.GetValue(obj); //this will work for both static and instance class
            var pinfo = t.GetProperty(name);
            if (pinfo != null) return pinfo.GetValue(obj, null);  //this will work for both static and instance class
            // Null means no such member was found, and also a member whose value is null.
            return null;
        }

        /// <param name="type">The type of the class that has the field or property</param>
        /// <param name="value">The instance belonging to the type</param>
        /// <param name="name">The name of the field or property</param>
        /// <returns>The object passed in for call switching</returns>
        public static object SetFieldOrProperty(this Type t, object obj, string name, object value)
        {
            var finfo = t.GetField(name);
            // When no field or property matches, nothing is set and there is no error.
            if (finfo != null) finfo.SetValue(obj, value); //this will work for both static and instance class
            else
            {
                var pinfo = t.GetProperty(name);
                if (pinfo != null) pinfo.SetValue(obj, value, null);  //this will work for both static and instance class
            }
            // Returns obj so a boxed value type that was changed can be taken back.
            return obj;
        }

        /// <summary>
        /// Returns the default value of a value type, or null for any other type.
        /// </summary>
        /// <param name="type">The type of object</param>
        /// <returns>The default value for value types.  Otherwise, null is returned</returns>
        public static object GetDefault(this Type type)
        {
            // Value types get the zero-initialized instance.
            if (type.IsValueType) return Activator.CreateInstance(type);
            return null;
        }

        /// <summary>
        /// A helpful function when dynamically creating the types of objects and you don't want to handle all the default
        /// cases on your own.  This will first try to get the default value, if it does not find anything, it will try to call
        /// class that does not need parameters.
        /// </summary>
        /// <param name="type">The type of object</param>
        /// <returns>If a default value or an empty constructor are found it will be returned.  Otherwise, null is returned</returns>
        public static object GetDefaultOrEmptyConstructor(this Type type)
        {
            object obj = GetDefault(type);
            if (obj == null)
            {
                ConstructorInfo cinfo = type.GetConstructor(Type.EmptyTypes);
                // Reference types with no parameterless public constructor give null.
                if (cinfo != null) obj = cinfo.Invoke(null);
            }
            return obj;
        }
        public static object Rebox(this Type t, object obj)
        {
            object clone = obj;
            if (t.IsValueType)
            {
                // MemberwiseClone on a boxed value makes a separate box, so later changes through
                // reflection don't affect the original.
                clone = cloneMethod.Invoke(obj, null);
            }
            return clone;
        }
    }

    /// <summary>
    /// The monitors that can be turned on or off.  Add your own monitor to performance monitor as well.
    /// </summary>
    public static class PerformanceMonitors
    {
        #region Properties

        /// <summary>
        /// The number of digits past the decimal place should be displayed.
        /// If this number is set too high, then the resolution of the number will not matter and zeroes will fill it out.
        /// </summary>
        public static int Resolution { get; set; }

        /// <summary>
        /// The font used to measure and display the monitors.  Until one is set,
        /// the default font of the GUIManager is used.
        /// </summary>
        public static SpriteFont Font
        {
            // The font is looked up on every read, so later changes to GUIManager.DefaultFont are
            // seen while _font is null.
            get { return _font ?? GUIManager.DefaultFont; }
            set { _font = value; }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// Sets the default resolution and font.
        /// </summary>
        static PerformanceMonitors()
        {
            // Set Resolution
            Resolution = 0;
            // Set Default Font
            Font = null;
        }

        #endregion

        #region Privates
        /// <summary>
        /// The backfield for the Font
        /// </summary>
        private static SpriteFont _font;

        #endregion
    }

    /// <summary>
    /// This is the goto class for displaying
    /// </summary>
    public abstract class DisplayMonitor
    {
        #region Publics

        /// <summary>
        /// Base class for monitors. Measure gives zero size when the monitor is hidden or placed at
        /// a fixed Position, so it takes no space in the flowing layout.
        /// </summary>
        public String Name = "";
        public Vector2? Position;
        public bool Visible = true;
        public bool IsUpdate = true;
        public Color Color = Color.White;
        public Color? ShadowColor = Color.Black;

        #endregion

        #region Constructors

        protected DisplayMonitor(string n) { Name = n; }
        #endregion

        #region Properties

        /// <summary>
        /// Sets the Mode, which either speeds up, slows down, or keeps to the requested size.
        /// The PerformanceText is a good example to see this.
        /// </summary>
        public virtual PerformanceMode Mode { get; set; }
        /// <summary>
        /// Returns what is being displayed based on the monitor; "Monitor Name: Data1, Data2, Data3".
        /// </summary>
        public virtual String DisplayText { get { return Name; } }

        #endregion

        #region Comparisons

        /// <summary>
        /// Returns the size of the displayed text plus the spacing.
        /// </summary>
        public virtual Vector2 Measure(Vector2 spacing)
        {
            return Visible && !Position.HasValue ?
                PerformanceMonitors.Font.MeasureString(DisplayText) + spacing : Vector2.Zero;
        }

        #endregion

        #region Actions

        public void Draw(SpriteBatch sb, Vector2 pos)
        {
            if (Visible)
            {
                // Shadow is offset by one pixel. Both the shadow and the text are drawn at half
                // alpha.
                if (ShadowColor.HasValue) sb.DrawString(PerformanceMonitors.Font, DisplayText, pos + Vector2.One, ShadowColor.Value * .5f);
                sb.DrawString(PerformanceMonitors.Font, DisplayText, pos, Color * .5f);
            }
        }

        public virtual void Start()
        {
        }
        public virtual void Stop()
        {
        }
        public virtual void Reset()
        {
        }

        public virtual void WriteToPerformanceLog(TextWriter log)
        {
            // Each entry is written as a comma then a quoted value, so the caller writes the
            // leading column. Quotes inside the text are not escaped.
            log.Write(",\"{0}\"", DisplayText);
        }

        public virtual void WriteHeaderToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0}\"", Name);
        }

        #endregion

        #region Overrides

        public override string ToString()
        {
            return DisplayText;
        }

        #endregion
    }

    /// <summary>
    /// These Drawing monitors are for displaying you own text.
    /// </summary>
    public class TextMonitor : DisplayMonitor
    {
        #region Publics

        public String Text = "";

        #endregion

        #region Constructors

        public TextMonitor(string n) : base(n) { }

        /// <summary>
        /// A fixed sample string is measured instead of the live text, so the layout stays steady
        /// as values change.
        /// </summary>
        public TextMonitor(string n, string measureText) : this(n) { MeasureText = String.Format("{0}: {1}", n, measureText); }

        #endregion

        #region Properties

        /// <summary>
        /// Returns "Monitor Name: Data". with only one data variable
        /// </summary>
        public override String DisplayText { get { return String.Format("{0}: {1}", Name, Text); } }
        /// <summary>
        /// To stop flitering when measurements change
        /// </summary>
        protected string MeasureText { get; set; }

        #endregion

        #region Comparisons

        /// <summary>
        /// Returns the size of the current monitor/.
        /// </summary>
        public override Vector2 Measure(Vector2 spacing)
        {
            // As in the base class, a set Position takes it out of the flowing layout.
            if (Visible && !Position.HasValue) return !string.IsNullOrEmpty(MeasureText) ?
                PerformanceMonitors.Font.MeasureString(MeasureText) + spacing :
                PerformanceMonitors.Font.MeasureString(DisplayText) + spacing;
            return Vector2.Zero;
        }

        public override void WriteToPerformanceLog(TextWriter log)
        {
            // Logs only Text, without the name prefix.
            log.Write(",\"{0}\"", Text);
        }

        public override void WriteHeaderToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0}\"", Name);
        }

        #endregion
    }

    /// <summary>
    /// These are the base speed monitors that are combinatoric.  
    /// </summary>
    public class SpeedMonitor : DisplayMonitor
    {
        #region Publics

        /// <summary>
        /// The stopwatch special monitor that is visible and can be used on its own.
        /// </summary>
        public Stopwatch Timer = new Stopwatch();

        #endregion

        #region Constructors

        public SpeedMonitor(string n) : base(n) { }

        #endregion

        public static decimal StopwatchTicksToMs(long ticks)
        {
            // Uses decimal to avoid float rounding. Example: 3,000,000 ticks at a frequency of
            // 3,000,000,000 gives 1 ms.
            return (decimal)ticks / (decimal)Stopwatch.Frequency * 1000;
        }

        public TimeSpan MeasuredTime { get { return TimeSpan.FromMilliseconds((double)Milliseconds); } }
        public decimal Milliseconds { get { return StopwatchTicksToMs(Timer.ElapsedTicks); } }

        #region Properties

        public override PerformanceMode Mode { get { return base.Mode; } set { base.Mode = value; MillisecondsDisplay.Mode = value; } }
        public override string DisplayText { get { return Name + ": " + MillisecondsDisplay.Value + " ms"; } }
        /// <summary>
        /// The displayed value is only updated in Stop, not while the timer runs.
        /// </summary>
        private PerformanceNumber MillisecondsDisplay = new PerformanceNumber();

        #endregion

        #region Comparisons

        public override Vector2 Measure(Vector2 spacing)
        {
            // Sized for a fixed sample text so the width does not shift from frame to frame.
            return Visible && !Position.HasValue ?
                PerformanceMonitors.Font.MeasureString(Name + ": 0000 ms") + spacing :
                Vector2.Zero;
        }

        #endregion

        #region Actions

        private decimal NextLogValue;

        public override void Start()
        {
            Timer.Start();
        }

        public override void Stop()
        {
            Timer.Stop();
            // Snapshot taken when stopping; the log writes this snapshot, not the live timer.
            MillisecondsDisplay.Value = Milliseconds;
            NextLogValue = Milliseconds;
            Color = PerformanceDebugger.GetPerformanceColor((float)MillisecondsDisplay.Value);
        }
        /// <summary>
        /// Keeps the last measured value for coloring, then clears the timer for the next cycle.
        /// </summary>
        public override void Reset()
        {
            Color = PerformanceDebugger.GetPerformanceColor((float)MillisecondsDisplay.Value);
            Timer.Reset();
        }

        public override void WriteToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0}\"", NextLogValue);
        }

        public override void WriteHeaderToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0} Milliseconds\"", Name);
        }

        #endregion
    }

    /// <summary>
    /// These monitor uses the base speed monitor and the drawing monitors 
    /// to make AverageTime, Current, Total speed monitors for events within a gameloop.
    /// </summary>
    public class AdditiveMonitor : SpeedMonitor
    {
        #region Publics
        /// <summary>
        /// Running sum of ticks over completed loops, added from TotalTime on each Reset.
        /// </summary>
        public long AllTotalTime;
        /// <summary>
        /// The total time of all occurences.
        /// </summary>
        public long TotalTime;
        /// <summary>
        /// The number of loops the object has been active for.
        /// </summary>
        public long Loops;
        /// <summary>
        /// State to let you know if an update has included this in the last counting.
        /// </summary>
        protected bool includedThisTime;
        /// <summary>
        /// The number of ocurrences over all loops.
        /// </summary>
        public long TotalOccurences;
        /// <summary>
        /// The number of ocurrences.
        /// </summary>
        public long Occurences;

        #endregion

        #region Constructors

        public AdditiveMonitor(string n) : base(n) { }

        #endregion

        #region Properties (Overriden)

        public override PerformanceMode Mode
        {
            get
            {
                return base.Mode;
            }
            set
            {
                base.Mode = value;
                OccurencesDisplay.Mode = value;
                AverageDisplay.Mode = value;
                TotalDisplay.Mode = value;
            }
        }

        public override string DisplayText
        {
            get
            {
                var str = Name + ": ";
                str += "# " + OccurencesDisplay.Value + "; ";
                str += "Avg " + AverageDisplay.Value + " ms; ";
                str += "Tot " + TotalDisplay.Value + " ms; ";
                return str;
            }
        }

        /// <summary>
        /// The average time to count the number of occurences
        /// </summary>
        public long AverageTime { get { return Occurences != 0 ? TotalTime / Occurences : 0; } }
        /// <summary>
        /// The average time over all occurences
        /// </summary>
        public long AverageAllTime { get { return TotalOccurences != 0 ? AllTotalTime / TotalOccurences : 0; } }
        /// <summary>
        /// The average time over all loops
        /// </summary>
        public long AverageTotalTime { get { return Loops != 0 ? AllTotalTime / Loops : 0; } }
        /// <summary>
        /// The average number of occurences per loop
        /// </summary>
        public long AverageOccurences { get { return Loops != 0 ? TotalOccurences / Loops : 0; } }

        private PerformanceNumber OccurencesDisplay = new PerformanceNumber();
        private PerformanceNumber AverageDisplay = new PerformanceNumber();
        private PerformanceNumber TotalDisplay = new PerformanceNumber();

        #endregion

        #region Comparisons

        public override Vector2 Measure(Vector2 spacing)
        {
            if (Visible && !Position.HasValue)
            {
                var str = Name + ": ";
                str += "Avg 0000 ms; ";
                str += "Tot 0000 ms; ";
                str += "#000";
                return PerformanceMonitors.Font.MeasureString(str) + spacing;
            }
            return Vector2.Zero;
        }

        #endregion

        #region Actions

        public override void Start()
        {
            base.Start();
        }

        /// <summary>
        /// base.Stop records the timer value, then the ticks are added and the timer is cleared.
        /// Each Start/Stop pair adds one occurrence.
        /// </summary>
        public override void Stop()
        {
            base.Stop();
            TotalTime += Timer.ElapsedTicks;
            Occurences++;
            includedThisTime = true;
            Timer.Reset();
            OccurencesDisplay.Value = Occurences;
            // Averages are in ticks and are converted to milliseconds only for display.
            AverageDisplay.Value = StopwatchTicksToMs(AverageTime);
            TotalDisplay.Value = StopwatchTicksToMs(TotalTime);
            Color = PerformanceDebugger.GetPerformanceColor((float)TotalDisplay.Value);
        }

        /// <summary>
        /// Call once per loop after the Stops. Loops only counts loops that had at least one
        /// occurrence.
        /// </summary>
        public override void Reset()
        {
            base.Reset();
            AllTotalTime += TotalTime;
            TotalTime = 0;
            TotalOccurences += Occurences;
            Occurences = 0;
            if (includedThisTime) Loops++;
            includedThisTime = false;
        }

        public override void WriteToPerformanceLog(TextWriter log)
        {
            // Logs the current loop's values, so it must be called before Reset clears them.
            log.Write(",\"{0}\",\"{1}\",\"{2}\"", Occurences, StopwatchTicksToMs(AverageTime), StopwatchTicksToMs(TotalTime));
        }

        public override void WriteHeaderToPerformanceLog(TextWriter log)
        {
            // Writes three columns, matching the three values written per row.
            log.Write(",\"{0} #\",\"{0} Avg ms\",\"{0} Tot ms\"", Name);
        }

        #endregion
    }

    /// <summary>
    /// This monitor counts the occurences of events within a gameloop.
    /// </summary>
    public class CountMonitor : DisplayMonitor
    {
        #region Publics
        /// <summary>
        /// The number of loops the object has been active for.
        /// </summary>
        public long Loops;
        /// <summary>
        /// State to let you know if an update has included this in the last counting.
        /// </summary>
        protected bool includedThisTime;
        /// <summary>
        /// The number of ocurrences over all loops.
        /// </summary>
        public long TotalOccurences;
        /// <summary>
        /// The number of ocurrences.
        /// </summary>
        public long Occurences;

        #endregion

        #region Constructors

        public CountMonitor(string n) : base(n) { }

        #endregion

        #region Properties (Overriden)

        /// <summary>
        /// The average number of occurences per loop
        /// </summary>
        public long AverageOccurences { get { return Loops != 0 ? TotalOccurences / Loops : 0; } }

        public override PerformanceMode Mode
        {
            get
            {
                return base.Mode;
            }
            set
            {
                base.Mode = value;
                OccurencesDisplay.Mode = value;
            }
        }

        public override string DisplayText
        {
            get
            {
                var str = Name + ": ";
                str += "# " + OccurencesDisplay.Value;
                return str;
            }
        }

        private PerformanceNumber OccurencesDisplay = new PerformanceNumber();

        #endregion

        #region Comparisons

        public override Vector2 Measure(Vector2 spacing)
        {
            if (Visible && !Position.HasValue)
            {
                var str = Name + ": ";
                str += "#000";
                return PerformanceMonitors.Font.MeasureString(str) + spacing;
            }
            return Vector2.Zero;
        }

        #endregion

        #region Actions

        public override void Start()
        {
        }

        /// <summary>
        /// Each Stop counts one event; there is no timing.
        /// </summary>
        public override void Stop()
        {
            Occurences++;
            includedThisTime = true;
            OccurencesDisplay.Value = Occurences;
        }

        public override void Reset()
        {
            TotalOccurences += Occurences;
            Occurences = 0;
            if (includedThisTime) Loops++;
            includedThisTime = false;
        }

        public override void WriteToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0}\"", Occurences);
        }

        public override void WriteHeaderToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0} Occurences\"", Name);
        }

        #endregion
    }

    public class FPSMonitor : SpeedMonitor
    {
        #region Constructors

        public FPSMonitor(string n) : base(n) { }

        #endregion

        #region Properties

        /// <summary>
        /// Zero elapsed time gives infinity, which Stop checks for.
        /// </summary>
        public float FPS { get { return 1000f / (float)MeasuredTime.TotalMilliseconds; } }
        public override PerformanceMode Mode { get { return base.Mode; } set { base.Mode = value; fpsDisplay.Mode = value; } }
        public override string DisplayText { get { return "FPS: " + Math.Round(fps, PerformanceMonitors.Resolution); } }
        /// <summary>
        /// Running sum that starts at target * smoothFactor, so fps starts at 60.
        /// </summary>
        private float smoother = target * smoothFactor;
        public float fps = target;
        private PerformanceNumber fpsDisplay = new PerformanceNumber();
        private const float target = 60;
        private const float smoothFactor = 5f;

        #endregion

        #region Comparisons

        public override Vector2 Measure(Vector2 spacing)
        {
            return Visible && !Position.HasValue ?
                PerformanceMonitors.Font.MeasureString("FPS: 000") + spacing :
                Vector2.Zero;
        }

        #endregion

        #region Actions

        public override void Stop()
        {
            base.Stop();
            Color = PerformanceDebugger.GetPerformanceColor(FPS, true);
            // Exponential moving average: each frame keeps 4/5 of the sum and adds the new FPS.
            // Example: sum 300 and a frame at 30 FPS gives 240 + 30 = 270, so fps 54.
            smoother -= smoother / smoothFactor;
            if (float.IsInfinity(FPS))
            {
                fps = target;
                // 5f matches smoothFactor and resets the sum to the steady state at target.
                smoother = fps * 5f;
            }
            else
            {
                smoother += FPS;
                fps = smoother / smoothFactor;
            }
            fpsDisplay.Value = (decimal)fps;
        }

        public override void WriteToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0}\"", fps);
        }

        public override void WriteHeaderToPerformanceLog(TextWriter log)
        {
            log.Write(",\"{0} FPS\"", Name);
        }

        #endregion
    }

    /// <summary>
    /// Line breaks the next performance monitors.  Nothing special about the class other than toString overrides.
    /// </summary>
    public class MonitorLineBreak : DisplayMonitor
    {
        #region Constructors

        public MonitorLineBreak(string n) : base(n) { }

        #endregion

        #region Properties

        public override string DisplayText { get { return ""; } }

        #endregion

        #region Comparisons

        public override Vector2 Measure(Vector2 spacing)
        {
            // Takes the full screen width so the next monitor wraps to a new line.
            return Visible && !Position.HasValue ?
                new Vector2(Xel.Graphics.ScreenWidth, 0f) + spacing :
                Vector2.Zero;
        }

        #endregion

        #region Actions

        /// <summary>
        /// Writes nothing, so the log has no column for line breaks.
        /// </summary>
        public override void WriteToPerformanceLog(TextWriter log)
        {
        }

        public override void WriteHeaderToPerformanceLog(TextWriter log)
        {
        }

        #endregion
    }
}
