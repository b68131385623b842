/*
 * A struct of two values of one type with component-wise equality, for an X and a Y setting that
 * go together.
 */
namespace XEL.GUI
{
  public struct Pair<T>
  { 
    /// <summary>
    /// Default holds default(T) in both fields.
    /// </summary>
    public readonly static Pair<T> Default = new Pair<T>();

    public T X;
    public T Y;

    public Pair(T both)
    {
      this.X = both;
      this.Y = both;
    }
    public Pair(T x, T y)
    {
      this.X = x;
      this.Y = y;
    }

    public bool OrEquals(T value)
    {
      return this.X.Equals(value) || this.Y.Equals(value);
    }
    public bool AndEquals(T value)
    {
      return this.X.Equals(value) && this.Y.Equals(value);
    }

    #region Operators

    /// <summary>
    /// A single value converts to a pair with that value in both fields, so 5 becomes {X:5, Y:5}.
    /// </summary>
    public static implicit operator Pair<T>(T both)
    {
      return new Pair<T>(both);
    }

    #endregion
    #region Equality

    public static bool operator !=(Pair<T> first, Pair<T> second)
    {
      return !(first == second);
    }
    public static bool operator ==(Pair<T> first, Pair<T> second)
    {
      // Equality calls X.Equals and Y.Equals on this pair's values, so == and Equals agree.
      return first.Equals(second);
    }
    public override bool Equals(object other)
    {
      if (!(other is Pair<T>))
        return false;
      return this.Equals((Pair<T>)other);
    }
    public bool Equals(Pair<T> other)
    {
      return
        this.X.Equals(other.X) &&
        this.Y.Equals(other.Y);
    }
    public override int GetHashCode()
    {
      return
        this.X.GetHashCode() ^
        this.Y.GetHashCode();
    }
    
    public override string ToString()
    {
      // Doubled braces print literal ones, giving text such as {X:1, Y:2}.
      return string.Format("{{X:{0}, Y:{1}}}",
        this.X.ToString(),
        this.Y.ToString());
    }

    #endregion
  }
}
