/*
 * Colour arithmetic and colour-model maths for XNA Color and for the library's IColor types. The
 * Color extensions shift channels by fractions of 255 with clamping, invert, premultiply and
 * convert to RGB and HSL. The byte overloads of luma, lightness, hue, intensity, value and chroma
 * forward to the float formulas. Hue, SaturationHSL, SaturationHSB and IntermediateRGB are single
 * steps of the hue and chroma model and take chroma, maximum or lightness as inputs. The generic
 * helpers at the end work only through the four IColor components, so they apply to any type
 * implementing it.
 */
namespace XEL
{
  using System;
  using System.Linq;
  using Microsoft.Xna.Framework;
  
  public static class ColorHelp
  {
    /// <summary>
    /// Luma weights for red, green and blue; they sum to 1, so a grey of level v has luma v.
    /// </summary>
    public const float LUMA_R = 0.3f;
    public const float LUMA_G = 0.59f;
    public const float LUMA_B = 0.11f;
    
    
    public static Color Add(this Color c, float percent)
    {
      // The fraction becomes a whole-number shift on the 0–255 scale, truncated toward zero, e.g.
      // 0.1 gives 25 and -0.1 gives -25; each channel is then clamped and alpha is kept.
      int offset = (int)(percent * 255);
      
      return new Color((int)MathHelper.Clamp(c.R + offset, 0, 255),
                       (int)MathHelper.Clamp(c.G + offset, 0, 255),
                       (int)MathHelper.Clamp(c.B + offset, 0, 255), (int)c.A);
    }
    public static Color Add(this Color c, float r, float g, float b)
    {
      // Each channel gets its own fraction, scaled by 255 and clamped, so (1, 0, -1) pushes red to
      // 255, leaves green alone and takes blue to 0.
      return new Color((int)MathHelper.Clamp(c.R + (r * 255), 0, 255),
                       (int)MathHelper.Clamp(c.G + (g * 255), 0, 255),
                       (int)MathHelper.Clamp(c.B + (b * 255), 0, 255), (int)c.A);
    }
    
    public static Color Average(this Color c1, Color c2)
    {
      // Color.Lerp at 0.5 takes the midpoint of each channel, alpha included.
      return Color.Lerp(c1, c2, 0.5f);
    }
    public static Color Lerp(this Color c1, Color c2, float val)
    {
      return Color.Lerp(c1, c2, val);
    }
    
    /// <summary>
    /// The same shift as Add, on the blue channel only, clamped by hand to 0–255.
    /// </summary>
    public static Color AddBlue(this Color c, float percent)
    {
      int offset = (int)(percent * 255);
      
      int blueness = c.B + offset;
      if (blueness > 255)
        blueness = 255;
      if (blueness < 0)
        blueness = 0;
        
      return new Color((int)c.R, (int)c.G, blueness, (int)c.A);
    }
    public static Color AddGreen(this Color c, float percent)
    {
      int offset = (int)(percent * 255);
      
      int greenness = c.G + offset;
      if (greenness > 255)
        greenness = 255;
      if (greenness < 0)
        greenness = 0;
        
      return new Color((int)c.R, greenness, (int)c.B, (int)c.A);
    }
    public static Color AddRed(this Color c, float percent)
    {
      int offset = (int)(percent * 255);
      
      int redness= c.R + offset;
      if (redness > 255)
        redness = 255;
      if (redness < 0)
        redness = 0;
        
      return new Color(redness, (int)c.G, (int)c.B, (int)c.A);
    }
    
    public static void ToPreMultiplied(ref Color c)
    {
      // Integer maths scales each colour channel by A/255, e.g. R = 200 with A = 128 gives 200 *
      // 128 / 255 = 100; the byte product is computed as int, at most 65025, before the division.
      c.R = (byte)(c.R * c.A / 255);
      c.G = (byte)(c.G * c.A / 255);
      c.B = (byte)(c.B * c.A / 255);
    }
    public static Color ToPreMultiplied(this Color c)
    {
      // c is a copy of the caller's value, so the by-reference overload changes only this copy,
      // which is then returned.
      ToPreMultiplied(ref c);
      return c;
    }
    
    public static RGB ToRGB(this Color c)
    {
      // RGB.ToXNA premultiplies by alpha, so the alpha is divided back out here.
      float a = c.A / 255f;
      float unmultiply = a > 0 ? 1f / a : 1f;
      return new RGB(
        c.R / 255f * unmultiply,
        c.G / 255f * unmultiply,
        c.B / 255f * unmultiply,
        a);
    }
    public static HSL ToHSL(this Color c)
    {
      return c.ToRGB().ToHSL();
    }
    
    public static Color Invert(this Color color)
    {
		// Only R, G and B are inverted; the input's alpha is not passed on to the new colour.
		return new Color( (byte) (255 - color.R),
						  (byte) (255 - color.G),
						  (byte) (255 - color.B) );
    }
    public static Color InvertAlpha(this Color color)
    {
		return new Color( color.R,
						  color.G,
						  color.B,
						  (byte) (255 - color.A));
    }
    public static Color InvertIncludingAlpha(this Color color)
    {
      return new Color( (byte) (255 - color.R),
						(byte) (255 - color.G),
						(byte) (255 - color.B),
                        (byte) (255 - color.A) );
    }
    
    
    #region Indirect to XNA.Color
    /// <summary>
    /// Max and Min look at R, G and B only, never alpha.
    /// </summary>
    public static byte Max(this Color color)
    {
      return XELMath.Max(new byte[] { color.R, color.G, color.B });
    }
    public static byte Min(this Color color)
    {
      return XELMath.Min(new byte[] { color.R, color.G, color.B });
    }
    public static float Chroma(this Color c) 					{ return Chroma(c.Min(), c.Max()); }
    public static float Hue(this Color c)     					{ return Hue(c.R, c.G, c.B); }
    public static float Intensity(this Color c)					{ return Intensity(c.R, c.G, c.B); }
    public static float Value(this Color c) 					{ return Value(c.R, c.G, c.B); }
    public static float Lightness(this Color c)				{ return Lightness(c.R, c.G, c.B); }
    public static float Luma(this Color c)             { return Luma(c.R, c.G, c.B); }
    #endregion
    #region Static and Lang Implement
    public static float Luma(float R, float G, float B)
    {
      return (LUMA_R * R) + (LUMA_G * G) + (LUMA_B * B);
    }
    public static float Luma(byte R, byte G, byte B)
    {
      return Luma(R.ToFloat(), G.ToFloat(), B.ToFloat());
    }
    public static float Lightness(byte R, byte G, byte B){ return Lightness(R.ToFloat(), G.ToFloat(), B.ToFloat()); }
    public static float Lightness(float R, float G, float B)
    {
      // Lightness is the midpoint of the largest and smallest channel, e.g. (1, 0.5, 0) gives 0.5.
      return (XELMath.Max(R, G, B) + XELMath.Min(R, G, B)) / 2f;
    }
    public static float Hue(byte R, byte G, byte B)            { return Hue(R.ToFloat(), G.ToFloat(), B.ToFloat()); }
    public static float Hue(float R, float G, float B)
    {
      // http://en.wikipedia.org/wiki/HSL_and_HSV#Hue_and_chroma
      float min = XELMath.Min(R, G, B);
      float max = XELMath.Max(R, G, B);
      float chroma = Chroma(min, max);
      
      return Hue(R, G, B, max, chroma);
    }
    public static float Hue(float R, float G, float B, float M, float C)
    {
      float rgbPrime = 0f;
      
      // C == 0 means a grey with no defined hue, reported as 0. Otherwise the branch for the
      // channel equal to the maximum picks the 60° sector, e.g. R = 1, G = 0.5, B = 0 gives (0.5 -
      // 0) / 1 = 0.5, so 30°.
      if (C == 0)
        rgbPrime = 0;
      else if (M == R)
        rgbPrime = (((G - B) / C) + 6) % 6;
      else if (M == G)
        rgbPrime = ((B - R) / C) + 2;
      else if (M == B)
        rgbPrime = ((R - G) / C) + 4;
      
      return rgbPrime * 60;
    }
    public static float Intensity(byte R, byte G, byte B)      { return Intensity(R.ToFloat(), G.ToFloat(), B.ToFloat()); }
    public static float Intensity(float R, float G, float B)
    {
      return (R + G + B) / 3;
    }
    public static float Value(byte R, byte G, byte B)          { return Value(R.ToFloat(), G.ToFloat(), B.ToFloat()); }
    public static float Value(float R, float G, float B)
    {
      return XELMath.Max(R, G, B);
    }
    public static float Chroma(byte rgbMin, byte rgbMax)       { return Chroma(rgbMin.ToFloat(), rgbMax.ToFloat()); }
    public static float Chroma(float rgbMin, float rgbMax)
    {
      return rgbMax - rgbMin;
    }
    public static float Chroma(byte R, byte G, byte B)
    {
      byte min = XELMath.Min(new byte[] { R, G, B });
      return Chroma(min, XELMath.Max(new byte[] { R, G, B }));
    }
    public static float Chroma(float R, float G, float B)
    {
      return Chroma(XELMath.Min(R, G, B), XELMath.Max(R, G, B));
    }
    
    public static float SaturationHSL(float C, float L)
    {
      if (C == 0)
      {
        return 0;
      }
      // For C = 0.5 and L = 0.5 this gives 0.5 / (1 - 0) = 0.5. Rounding can take it just past 1,
      // so it is held at 1.
      return Math.Min(1f, C / (1 - Math.Abs(2 * L - 1)));
    }
    public static float SaturationHSB(float C, float V)
    {
      if (C == 0)
      {
        return 0;
      }
      // V is the largest channel, and C is 0 whenever V is 0 for non-negative channels, so the
      // early return avoids a division by zero in that case.
      return (C / V);
    }
    public static RGB IntermediateRGB(float H, float C, float X)
    {
      // The hue is split into six 60° sectors, and each sector puts C and X into a different pair
      // of channels, e.g. H = 90 gives 1.5, so (X, C, 0). A hue outside 0 to just under 360, or
      // NaN, matches no sector and gives default(RGB).
      float hColorIndex = H / 60f;
      
      if (0 <= hColorIndex && hColorIndex < 1)
        return new RGB(C, X, 0);
      if (1 <= hColorIndex && hColorIndex < 2)
        return new RGB(X, C, 0);
      if (2 <= hColorIndex && hColorIndex < 3)
        return new RGB(0, C, X);
      if (3 <= hColorIndex && hColorIndex < 4)
        return new RGB(0, X, C);
      if (4 <= hColorIndex && hColorIndex < 5)
        return new RGB(X, 0, C);
      if (5 <= hColorIndex && hColorIndex < 6)
        return new RGB(C, 0, X);
      
      return default(RGB);
    }
    #endregion

    #region Util

    public static void Add(ref IColor c1, float add0, float add1, float add2, float add3)
    {
      // Components are changed in place through the interface reference, with no clamping.
      c1.Comp1 += add0;
      c1.Comp2 += add1;
      c1.Comp3 += add2;
      c1.Comp4 += add3;
    }
    public static void Add(ref IColor c1, float add0, float add1, float add2)
    {
      Add(ref c1, add0, add1, add2, 0f);
    }
    public static T Add<T>(this T c1, float add0, float add1, float add2, float add3) where T : IColor, new()
    {
      // Assigning a struct T to an IColor variable boxes it, so the boxed copy is changed and the
      // cast unboxes the result; for a class T the caller's own object is changed.
      IColor ic = c1;
      Add(ref ic, add0, add1, add2, add3);
      return (T)ic;
    }
    public static T Average<T>(this T c1, T c2) where T : IColor, new()
    {
      return Lerp<T>(c1, c2, 0.5f);
    }
    public static T Lerp<T>(this T c1, T c2, float amt) where T : IColor, new()
    {
      // A fresh T is filled component by component, so the inputs are left untouched; amt 0 gives
      // c1's components, 1 gives c2's, and values outside 0–1 extrapolate.
      T c = new T();
      
      c.Comp1 = MathHelper.Lerp(c1.Comp1, c2.Comp1, amt);
      c.Comp2 = MathHelper.Lerp(c1.Comp2, c2.Comp2, amt);
      c.Comp3 = MathHelper.Lerp(c1.Comp3, c2.Comp3, amt);
      c.Comp4 = MathHelper.Lerp(c1.Comp4, c2.Comp4, amt);
      
      return c;
    }

    #endregion
  }
}
