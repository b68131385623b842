/*
 * Drives a progress bar from a meter's normalized value by sizing the foreground image, colour and
 * gradient to that share of the control's width at full height. Each frame, Update fires the
 * Update event, resizes the layer, then runs the style stages and the painting update under timing
 * monitors. The children are updated last, outside the UpdateControl timing.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI.Controls
{
    public class ProgressBarX : Meter
    {
        Scalar lastSeenVal;
        bool hasSetLastSeenVal;
        public ProgressBarX()
            : base()
        {
            MinValue = 0;
            MaxValue = 1;
        }
        public override void Update(float timeInSec)
        {
            GUI.Performance.monitors["UpdateControl"].Start();
            GUI.Performance.monitors["UpdateEvent"].Start();
            Events.Invoke("Update", this);
            GUI.Performance.monitors["UpdateEvent"].Stop();
            UpdateLayer();
            GUI.Performance.monitors["StyleStages"].Start();
            UpdateStyleStages();
            GUI.Performance.monitors["StyleStages"].Stop();
            GUI.Performance.monitors["PaintingUpdate"].Start();
            Painting.Update();
            GUI.Performance.monitors["PaintingUpdate"].Stop();
            GUI.Performance.monitors["UpdateControl"].Stop();
            for (int i = 0; i < Children.Count; i++)
                Children[i].Update(timeInSec);
        }
        public void UpdateLayer()
        {
            Scalar val = Scalar.Pct(NormalizedValue);
            // Rewrites the six style values only on the first call or when the computed width
            // changes, so a steady value leaves the style untouched from frame to frame.
            if (!hasSetLastSeenVal || val != lastSeenVal)
            {
                Scalar2 size = new Scalar2(val, Scalar._100);
                Style.ForeImagePosition = 0;
                Style.ForeImageSize = size;
                Style.ForeColorPosition = 0;
                Style.ForeColorSize = size;
                Style.ForeGradientPosition = 0;
                Style.ForeGradientSize = size;
                lastSeenVal = val;
                hasSetLastSeenVal = true;
            }
        }
    }
}
