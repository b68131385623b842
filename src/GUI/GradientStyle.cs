/*
 * Describes a gradient fill: the gradient, its position and size, an angle and a type. The shorter
 * constructors chain down to the five-argument one. Where a value is left out, they fill in
 * Scalar._50 position, Scalar._100 size, angle 0 and the Linear type. Horizontal and Vertical
 * build linear gradients at angle 0 and 90 from either colour stops or plain colours.
 */
using System;
using Microsoft.Xna.Framework;
namespace XEL.GUI
{
    public struct GradientStyle
    {
        /// <summary>
        /// Wraps Gradient.Transparent with the same defaults as the one-argument constructor.
        /// </summary>
        public static readonly GradientStyle Default = new GradientStyle(XEL.Graphics.Gradient.Transparent);

        public Scalar2 Position;
        public Scalar2 Size;
        public float Angle;
        public XEL.Graphics.Gradient Value;
        public XEL.Graphics.GradientType Type;

        public GradientStyle(XEL.Graphics.Gradient grad, float angle, XEL.Graphics.GradientType type) : this(grad, new Scalar2(Scalar._50), new Scalar2(Scalar._100), angle, type)
        {
        }
        public GradientStyle(XEL.Graphics.Gradient grad, Scalar2 pos, Scalar2 size, float angle, XEL.Graphics.GradientType type)
        {
            Value = grad;
            Position = pos;
            Size = size;
            Type = type;
            Angle = angle;
        }
        public GradientStyle(XEL.Graphics.Gradient grad, Scalar2 pos, Scalar2 size) : this(grad, pos, size, 0f, XEL.Graphics.GradientType.Linear)
        {
        }
        public GradientStyle(XEL.Graphics.Gradient grad) : this(grad, 0f, XEL.Graphics.GradientType.Linear)
        {
        }

        /// <summary>
        /// Angle and Type are left out, so two styles that differ only there print the same.
        /// </summary>
        public override string ToString()
        {
            return Value.ToString() + " " + Position.ToString() + " " + Size.ToString();
        }

        public static implicit operator GradientStyle(XEL.Graphics.Gradient grad)
        {
            return new GradientStyle(grad);
        }
        /// <summary>
        /// Example: Horizontal(a, b) builds a Gradient from the two colours and gives a Linear
        /// style at angle 0 with Scalar._50 position and Scalar._100 size. Vertical differs only by
        /// angle 90.
        /// </summary>
        public static GradientStyle Horizontal(params XEL.Graphics.ColorStop[] stops)
        {
            return new GradientStyle(new XEL.Graphics.Gradient(stops), 0f, XEL.Graphics.GradientType.Linear);
        }
        public static GradientStyle Horizontal(params IColor[] colors)
        {
            return new GradientStyle(new XEL.Graphics.Gradient(colors), 0f, XEL.Graphics.GradientType.Linear);
        }
        public static GradientStyle Vertical(params XEL.Graphics.ColorStop[] stops)
        {
            return new GradientStyle(new XEL.Graphics.Gradient(stops), 90f, XEL.Graphics.GradientType.Linear);
        }
        public static GradientStyle Vertical(params IColor[] colors)
        {
            return new GradientStyle(new XEL.Graphics.Gradient(colors), 90f, XEL.Graphics.GradientType.Linear);
        }
    }
}
