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
            get { return MaxValue - MinValue; }
        }
        /// <summary>
        /// Measured from MinValue; with min 100 and max 300, a value of 150 gives 0.25. When
        /// Range is zero the offset divides by itself and clamps to 1 or 0.
        /// </summary>
        public virtual float NormalizedValue
        {
            get {
                float offset = Value - MinValue;
                if (offset == 0) { return 0; }
                else { return MathHelper.Clamp(offset / (Range != 0 ? Range : offset), 0, 1); }
            }
            set {
                // The inverse: setting 0.5 with min 100 and max 300 stores 200.
                Value = MinValue + MathHelper.Clamp(value, 0, 1) * Range;
            }
        }
    }
}
