/*
 * Stores per-step rates of change for a Transform: velocity, rotation as a Vector3, and a change
 * in scale. Its factories start from Zero and set only the rotation rate. Adding rates to a
 * Transform moves it, turns it by the rotation converted through ToQuaternion, and adds to its
 * scale. Multiplying by a float, such as a frame time, scales all three rates.
 */
using Microsoft.Xna.Framework;

namespace XEL
{
  public struct TransformRates
  {
    public Vector3 Velocity;
    public Vector3 Rotation;
    public Vector3 Scale;

    public TransformRates (Vector3 loc, Vector3 rot, Vector3 scl) {
      this.Velocity = loc;
      this.Rotation = rot;
      this.Scale = scl;
    }

    public static TransformRates FromRotation(Vector3 rot)
    {
      var output = TransformRates.Zero;
      output.Rotation = rot;
      return output;
    }

    public static TransformRates FromRotation(float x, float y, float z)
    {
      return FromRotation(new Vector3(x, y, z));
    }

    public static TransformRates FromRotation(float all)
    {
      return FromRotation(all, all, all);
    }

    public static TransformRates FromRotationX(float x)
    {
      return FromRotation(x, 0, 0);
    }

    public static TransformRates FromRotationY(float y)
    {
      return FromRotation(0, y, 0);
    }

    public static TransformRates FromRotationZ(float z)
    {
      return FromRotation(0, 0, z);
    }

    public static readonly TransformRates Zero = new TransformRates( 
        Vector3.Zero,
        Vector3.Zero,
        Vector3.Zero
        );
    #region operators and comparison functions

    public static Transform Add(Transform t1, TransformRates tr)
    {
      // Orientation is multiplied on the right by the converted rotation, while the velocity and
      // scale rates are simply summed.
      return new Transform(t1.Translation + tr.Velocity, t1.Orientation * tr.Rotation.ToQuaternion(), t1.Scale + tr.Scale); 
    }

    public static Transform operator + (Transform t1, TransformRates f1)
    {
      return TransformRates.Add(t1, f1);
    }

    public static TransformRates Add(TransformRates t1, TransformRates tr)
    {
      // Rotations combine as a quaternion product converted back with ToVector3, not as a plain
      // vector sum.
      return new TransformRates(t1.Velocity + tr.Velocity, (t1.Rotation.ToQuaternion() * tr.Rotation.ToQuaternion()).ToVector3(), t1.Scale + tr.Scale); 
    }

    public static TransformRates operator + (TransformRates t1, TransformRates f1)
    {
      return TransformRates.Add(t1, f1);
    }

    public static TransformRates Multiply(TransformRates t1, float f1)
    {
      // For example, velocity (4, 0, 0) * 0.25 gives (1, 0, 0); the rotation and scale rates scale
      // the same way.
      return new TransformRates(t1.Velocity * f1, t1.Rotation * f1, t1.Scale * f1); 
    }

    public static TransformRates operator * (TransformRates t1, float f1)
    {
      return TransformRates.Multiply(t1, f1);
    }
    #endregion
  }
}
