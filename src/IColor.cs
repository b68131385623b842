/*
 * Describes a color through four float components plus a read-only Alpha. Spin, saturate, lighten
 * and fade adjustments each return an IColor. Conversions produce vectors, an XNA Color, RGB and
 * HSL.
 */
using Microsoft.Xna.Framework;
using XEL.GUI;
using XNA = Microsoft.Xna.Framework.Graphics;
using System.ComponentModel;
using System;
namespace XEL
{
    public interface IColor : IEquatable<IColor>
    {
        [Browsable(false)]
        float Alpha { get; }
        [Browsable(false)]
        float Comp1 { get; set; }
        [Browsable(false)]
        float Comp2 { get; set; }
        [Browsable(false)]
        float Comp3 { get; set; }
        [Browsable(false)]
        float Comp4 { get; set; }
        IColor Spin(float amt);
        IColor Saturate(float amt);
        IColor Lighten(float amt);
        IColor Fade(float amt);
        Vector3 ToVector3();
        Vector4 ToVector4();
        Color ToXNA();
        RGB ToRGB();
        HSL ToHSL();
    }
}
