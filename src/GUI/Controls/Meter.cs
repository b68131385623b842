using System;
using Microsoft.Xna.Framework;

namespace XEL.GUI.Controls
{
    /// <summary>
    /// A meter consits of a value, a range, min, and max. You might think of
    /// bars as just meters with relative min and max values, however I'm
    /// gonna keep them as seperate animals (especially after I thought of how
    /// to handle the "thumb" of a scroll-bar).
    /// </summary>
    public abstract class Meter : Control
    {
        /// <summary>
        /// Reads come from the cascaded style but writes go to the control's own style, so a value
        /// just written may not show in the getter until the cascade is recomputed.
        /// </summary>
        public virtual float Value
        {
            get { return CascadedStyle.NumValue; }
            set { Style.NumValue = value; }
        }
        public virtual float MinValue
        {
            get { return CascadedStyle.NumMin; }
            set { Style.NumMin = value; }
        }
        public virtual float MaxValue
        {
            get { return CascadedStyle.NumMax; }
            set { Style.NumMax = value; }
        }
        public virtual float Range
        {
            get {
                float range = MaxValue - MinValue;
                return range;
            }
        }
        /// <summary>
        /// Divides by Range alone, so MinValue is not subtracted; with min 0 and max 200, a value
        /// of 50 gives 0.25. When Range is zero the value divides by itself and clamps to 1 or 0.
        /// </summary>
        public virtual float NormalizedValue
        {
            get {
                if (Value == 0) { return 0; }
                else { return MathHelper.Clamp(Value / (Range != 0 ? Range : Value), 0, 1); }
            }
            set {
                // The inverse also ignores MinValue: setting 0.5 with max 200 stores 100.
                Value = MathHelper.Clamp(value, 0, 1) * Range;
            }
        }
    }
}
