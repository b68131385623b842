/*
 * Holds a position, a quaternion orientation and a scale as one value. Its factories start from
 * Identity and replace a single part, and it converts to and from an XNA Matrix and supports
 * component-wise addition and scaling. ToMatrix applies scale, then rotation, then translation,
 * and the implicit conversion lets a Transform go wherever a Matrix is expected.
 */
using Microsoft.Xna.Framework;

namespace XEL
{
  public struct Transform
  {
    public Vector3 Translation;
    public Quaternion Orientation;
    public Vector3 Scale;

    public Transform (Vector3 loc, Quaternion rot, Vector3 scl) {
      this.Translation = loc;
      this.Orientation = rot;
      this.Scale = scl;
    }

    public static readonly Transform Identity = new Transform( 
        Vector3.Zero,
        Quaternion.Identity,
        Vector3.One
        );

    #region transform conversions
    public static Transform FromTranslation(Vector3 loc)
    {
      var output = Transform.Identity;
      output.Translation = loc;
      return output;
    }

    public static Transform FromRotation(Vector3 loc)
    {
      return FromRotation(loc.X, loc.Y, loc.Z);
    }

    public static Transform FromRotation(float x, float y, float z)
    {
      var output = Transform.Identity;
      // XNA takes yaw, pitch and roll in radians, so y is yaw, x is pitch and z is roll.
      output.Orientation = Quaternion.CreateFromYawPitchRoll(y, x, z);
      return output;
    }

    public static Transform FromRotation(float all)
    {
      return FromRotation(all, all, all);
    }

    public static Transform FromRotationX(float x)
    {
      return FromRotation(x, 0, 0);
    }

    public static Transform FromRotationY(float y)
    {
      return FromRotation(0, y, 0);
    }

    public static Transform FromRotationZ(float z)
    {
      return FromRotation(0, 0, z);
    }

    public static Transform FromScale(Vector3 scale)
    {
      var output = Transform.Identity;
      output.Scale = scale;
      return output;
    }

    public static Transform FromScale(float x, float y, float z)
    {
      return FromScale(new Vector3(x, y, z));
    }

    public static Transform FromScale(float all)
    {
      return FromScale(all, all, all);
    }

    public Matrix TranslationMatrix {
      get { return Matrix.CreateTranslation(Translation); }
    }

    public Matrix RotationMatrix
    {
      get { return Matrix.CreateFromQuaternion(Orientation); }
    }

    public Matrix ScaleMatrix
    {
      get { return Matrix.CreateScale(Scale); }
    }

    public Matrix ToMatrix()
    {
      // XNA multiplies row vectors on the left, so this order scales first, then rotates, then
      // translates.
      return ScaleMatrix * RotationMatrix  * TranslationMatrix;
    }

    public static Transform FromMatrix(Matrix matrix)
    {
      var output = Transform.Identity;
      // Identity only supplies a struct to fill; Decompose writes all three parts.
      matrix.Decompose(out output.Scale, out output.Orientation, out output.Translation);
      return output;
    }

    #endregion

    #region operators and comparison functions

    public static Transform Add(Transform t1, Transform t2)
    {
      // Translations and scales add component-wise, while orientations compose by quaternion
      // product. So Identity + Identity has scale (2, 2, 2) and an unchanged orientation.
      return new Transform(t1.Translation + t2.Translation, t1.Orientation * t2.Orientation, t1.Scale + t2.Scale); 
    }

    public static Transform operator + (Transform t1, Transform t2)
    {
      return Transform.Add(t1, t2);
    }

    public static Transform Multiply(Transform t1, float f1)
    {
      // Every component is scaled, including all four quaternion components; for example,
      // translation (2, 0, 0) * 0.5 gives (1, 0, 0).
      return new Transform(t1.Translation * f1, t1.Orientation * f1, t1.Scale * f1); 
    }

    public static Transform operator * (Transform t1, float f1)
    {
      return Transform.Multiply(t1, f1);
    }
    #endregion

    public override string ToString()
    {
      return string.Format("loc: {0} rot: {1} scl: {2}", Translation, Orientation, Scale);
    }

    // implicit conversion wizardry
    public static implicit operator Matrix (Transform t)
    {
      return t.ToMatrix();
    }
  }
}
