/*
 * Holds one performance reading and, depending on Mode, reports either the latest sample or the
 * average, minimum or maximum of the samples gathered over a half-second window. Each assignment
 * to Value records the sample into running statistics and calls Update, and the getter rounds the
 * reported figure to PerformanceMonitors.Resolution decimal places.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace XEL.GUI
{
    public class PerformanceNumber
    {        
        decimal MinValue, MaxValue, TotalValue;
        int Count;
        decimal _Value;

        public PerformanceMode Mode { get; set; }
        public decimal RawValue { get; set; }
        public decimal Value { 
            get { return Math.Round(_Value, PerformanceMonitors.Resolution); }
            set {
                if (value < MinValue)
                    MinValue = value;
                if (value > MaxValue)
                    MaxValue = value;
                TotalValue += value;
                RawValue = value;
                Count++;
                Update(); } }
        DateTime LastUpdate;
        TimeSpan UpdateTime;

        public PerformanceNumber()
        {
            LastUpdate = DateTime.MinValue;
            UpdateTime = TimeSpan.FromSeconds(0.5);
            Mode = PerformanceMode.Default;
        }

        public void Update()
        {
            if (Mode == PerformanceMode.Default)
                _Value = RawValue;
            else if (LastUpdate + UpdateTime <= DateTime.UtcNow)
            {
                switch (Mode)
                {
                    case PerformanceMode.Average:
                        // Example in Average mode: samples 10, 20 and 30 in one window give 60 / 3
                        // = 20.
                        if (Count == 0)
                            _Value = 0;
                        else
                            _Value = TotalValue / Count;
                        break;
                    case PerformanceMode.Minimum:
                        _Value = MinValue;
                        break;
                    case PerformanceMode.Maximum:
                        _Value = MaxValue;
                        break;
                    default:
                        _Value = RawValue;
                        break;
                }
                // The bounds are reset to the opposite extremes so that the first sample of the
                // next window replaces both.
                MinValue = decimal.MaxValue;
                MaxValue = decimal.MinValue;
                TotalValue = 0;
                Count = 0;
                LastUpdate = DateTime.UtcNow;
            }
        }
    }
}
