/*
 * A length along one axis, made of a fraction of the containing size plus a fixed offset, with
 * arithmetic, equality and a text form like "50%+10". ToFloat resolves it against a container
 * size, and ToOffset bakes that result into a pure offset. The implicit conversions to int and
 * float read only the offset, so a value with a percent part loses that part there.
 */
namespace XEL.GUI
{
  using System;
  using System.Globalization;
  
  public struct Scalar : IScalarHostOne
  {
    /// <summary>
    /// Percent is stored as a fraction, so 0.5 means 50%.
    /// </summary>
    public float Percent;
    public float Offset;

    public static readonly Scalar
      Zero = new Scalar(0f),
      _25  = new Scalar(0.25f, 0f),
      _50  = new Scalar(0.5f, 0f),
      _75  = new Scalar(0.75f, 0f),
      _100 = new Scalar(1f, 0f);
    
    #region Constructors  
    /// <summary>
    /// A single number is an offset with no percent part.
    /// </summary>
    public Scalar(float offset)
      : this(0f, offset)
    { }
    public Scalar(float fraction, float offset)
    {
      this.Percent     = fraction;
      this.Offset      = offset;
    }
    #endregion
    #region Static Helpers
    public static Scalar Pct(float pct)
    {
      return new Scalar(pct, 0f);
    }
    #endregion
    #region Helpers
    
    public float ToFloat(float containerAxis)
    {
      // E.g. Percent 0.5 and Offset 10 in a 200-wide container give 0.5 * 200 + 10 = 110.
      return ((this.Percent) * (containerAxis)) + this.Offset;
    }
    /// <summary>
    /// Ignores Percent, so it matches ToFloat(containerAxis) only when Percent is 0.
    /// </summary>
    public float ToFloat() { return this.Offset; }
    public Scalar ToOffset(float containerAxis)
    {
      return new Scalar(this.ToFloat(containerAxis));
    }
    public IScalarHostOne ToOffsetI(float containerAxis)
    {
      return this.ToOffset(containerAxis);
    }
    
    #endregion
    #region Operators

    public static implicit operator Scalar(float offset)
    {
      return new Scalar(offset);
    }
    public static implicit operator int(Scalar offset)
    {
      return (int)offset.Offset;
    }
    public static implicit operator Scalar(int offset)
    {
      return new Scalar(offset);
    }
    public static implicit operator float(Scalar offset)
    {
      return offset.Offset;
    }


    public static Scalar operator +(Scalar scalar, Scalar summand)
    {
      return new Scalar(
        scalar.Percent     + summand.Percent,
        scalar.Offset      + summand.Offset);
    }
    public static Scalar operator -(Scalar scalar)
    {
      return new Scalar(
          -scalar.Percent,
          -scalar.Offset);
    }
    public static Scalar operator -(Scalar scalar, Scalar subtrahend)
    {
      return new Scalar(
        scalar.Percent     - subtrahend.Percent,
        scalar.Offset      - subtrahend.Offset);
    }
    
    public static Scalar DivideScalar(Scalar scalar, Scalar divisor)
    { 
      // Each part is divided by its own counterpart; 0/0 gives NaN, which becomes 0, while a
      // non-zero part over 0 stays infinite.
      float p = scalar.Percent / divisor.Percent;
      float o = scalar.Offset / divisor.Offset;
      return new Scalar(float.IsNaN(p) ? 0 : p, float.IsNaN(o) ? 0 : o);
    }
    public Scalar Divide(float divisor)
    {
      return Divide(this, divisor);
    }
    public static Scalar Divide(Scalar scalar, float divisor)
    {
      float p = scalar.Percent / divisor;
      float o = scalar.Offset / divisor;
      return new Scalar(float.IsNaN(p) ? 0 : p, float.IsNaN(o) ? 0 : o);
    }
    public static Scalar operator /(Scalar scalar, float divisor)
    {
      return Divide(scalar, divisor);
    }
    /// <summary>
    /// Multiplication is part by part, not a product of resolved lengths.
    /// </summary>
    public static Scalar operator *(Scalar scalar, Scalar factor)
    {
      return new Scalar(
        scalar.Percent     * factor.Percent,
        scalar.Offset      * factor.Offset);
    }
    
    #endregion
    #region Equality
    
    public static bool operator !=(Scalar first, Scalar second)
    {
      return !(first == second);
    }
    public static bool operator ==(Scalar first, Scalar second)
    {
      return first.Equals(second);
    }
    public override bool Equals(object other)
    {
      if (!(other is Scalar))
        return false;
      
      return this.Equals((Scalar)other);
    }
    public bool Equals(Scalar other)
    {
      // Exact float comparison, so two values that resolve to the same length but differ in their
      // parts are not equal.
      return
        this.Percent     == other.Percent &&
        this.Offset      == other.Offset;
    }
    public override int GetHashCode()
    {
      return
        this.Percent.GetHashCode()     ^
        this.Offset.GetHashCode();
    }
    
    #endregion
    #region Type Conversion and String Parse
    
    public override string ToString()
    {
      string value = string.Empty;
      
      // The offset gets a "+" only after a percent part and when positive, and a negative offset
      // brings its own "-": (0.5, 10) gives "50%+10", (0.5, -5) gives "50%-5" and (0, 0) gives
      // "0".
      if (this.Percent != 0f)
        value += (this.Percent * 100).ToString(NumberFormatInfo.InvariantInfo) + '%';
      if (this.Offset != 0f)
        value += ((this.Percent != 0f && this.Offset > 0f) ? "+" : string.Empty) + this.Offset.ToString(NumberFormatInfo.InvariantInfo);
      
      if (this.Offset == 0f && this.Percent == 0f)
        value = "0";
      
      return value;
    }

    public static Scalar Parse(string raw)
    {
      Scalar value = Scalar.Zero;
      string number = string.Empty;
      
      for (int i = 0; i < raw.Length; i++)
      {
        char c = raw[i];
        
        //flow control based on new modifier characters
        if ((c == '+' || c == '-') && number.Length > 0)
        {
          try
          {
            value.Offset = float.Parse(number, NumberFormatInfo.InvariantInfo);
            number       = string.Empty;
            if (c == '-') number += c;
            
            continue;
          }
          catch (Exception e)
          {
            parseError("Offset could not be interpreted.", e);
          }
        }
        
        // A leading "-" starts a number, and digits at the very end of the input are parsed as the
        // offset. Characters other than digits, '.', signs and '%' are skipped.
        if (char.IsDigit(c) || c == '.' || (c == '-' && number.Length == 0))
        {
          number += c;
          if (i == raw.Length - 1)
          {
            try
            {
              value.Offset = float.Parse(number, NumberFormatInfo.InvariantInfo);
              number       = string.Empty;
            }
            catch (Exception e)
            {
              parseError("Offset could not be interpreted.", e);
            }
          }
          
          continue;
        }
        // The text before '%' is the percent; the offset may come before or after it, e.g.
        // "10+50%" and "50%+10" both parse as offset 10 and 50%.
        if (c == '%')
        {
          try
          {
            value.Percent = float.Parse(number, NumberFormatInfo.InvariantInfo) / 100;
            number = string.Empty;
          }
          catch (Exception e)
          {
            parseError("Percent could not be interpreted.", e);
          }
        }
      }
      
      return value;
    }

    /// <summary>
    /// Parse failures are rethrown as FormatException, with the float.Parse error as the inner
    /// exception.
    /// </summary>
    private static void parseError(string addMsg, Exception inner)
    {
      throw new FormatException("The scalar string is incorrectly formatted. " + addMsg, inner);
    }
    
    #endregion
  }
}
