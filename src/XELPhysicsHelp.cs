using Microsoft.Xna.Framework;

namespace XEL
{
    /// <summary>
    /// Static helpers for collisions between bodies: 2D velocities are projected onto the contact
    /// normal and tangent, the 1D formulas act on the normal part, and the tangent part is carried
    /// through unchanged.
    /// </summary>
    public static class XELPhysicsHelp
    {
        /// <summary>
        /// Scaled value used as G by ForceOfGravity; callers must use units that match it.
        /// </summary>
        public const float GravitationalConstant = 6.67e-10f;

        /// <summary>
        /// distance2 is the squared distance, not the distance. Zero gives infinity or NaN in float
        /// arithmetic rather than an exception.
        /// </summary>
        public static float ForceOfGravity(float mass1, float mass2, float distance2)
        {
            // Dividing the masses by distance2 before multiplying by the tiny constant keeps
            // intermediate values in float range. Example: mass1 = mass2 = 10, distance2 = 4 gives
            // 6.67e-10 * 25 = 1.6675e-8.
            return GravitationalConstant * (mass1 * mass2 / distance2);
        }

        /// <param name="speed">ELF speed</param>
        /// <param name="mass">Mass of ELF</param>
        /// <returns>Momentum</returns>
        public static float Momentum(float speed, float mass)
        {
            // Sign of speed carries through, so a negative speed gives negative momentum.
            return speed * mass;
        }

        /// <param name="speed">ELF speed</param>
        /// <param name="mass">Mass of ELF</param>
        /// <returns>Kinetic Energy</returns>
        public static float KineticEnergy(float speed, float mass)
        {
            // Speed is squared, so the sign of speed never affects the result. Example: speed 4,
            // mass 2 gives 0.5 * 2 * 16 = 16.
            return (1f / 2f) * mass * speed * speed;
        }

        /// <summary>
        /// Basic One Dimentional 
        /// </summary>
        public static void BasicInelasticCollision1D(
            ref float CR, ref float v1, ref float v2, ref float m1, ref float m2,
            out float v1f)
        {
            // CR is the coefficient of restitution: 1 gives the elastic result, 0 makes both
            // bodies leave with the shared momentum velocity. Example: CR 0, v1 2, v2 0, m1 = m2 =
            // 1 gives v1f = 1. m1 + m2 of zero divides by zero.
            v1f = (CR * m2 * (v2 - v1) + m1 * v1 + m2 * v2) / (m1 + m2);
        }

        /// <summary>
        /// Basic One Dimentional 
        /// </summary>
        public static void BasicInelasticCollision1D(
            ref float CR, ref float v1, ref float v2, ref float m1, ref float m2,
            out float v1f, out float v2f)
        {
            // Each body's result uses only the original inputs, so neither call disturbs the
            // other's values.
            BasicInelasticCollision1D(ref CR, ref v1, ref v2, ref m1, ref m2, out v1f);
            // Swapping the roles of the bodies gives body 2's final velocity from the same
            // formula.
            BasicInelasticCollision1D(ref CR, ref v2, ref v1, ref m2, ref m1, out v2f);
        }

        /// <summary>
        /// Basic One Dimentional 
        /// </summary>
        /// <param name="v1">Initial velocity of object 1</param>
        /// <param name="v2">Initial velocity of object 2</param>
        /// <param name="m1">Mass of object 1</param>
        /// <param name="m2">Mass of object 2</param>
        /// <param name="v1f">Final velocity of object 1</param>
        public static void BasicElasticCollision1D(
            ref float v1, ref float v2, ref float m1, ref float m2,
            out float v1f)
        {
            // With equal masses the bodies swap velocities. Example: v1 3, v2 -1, m1 = m2 = 2
            // gives v1f = (0 + 2*2*-1)/4 = -1.
            v1f = (v1 * (m1 - m2) + 2 * m2 * v2) / (m1 + m2);
        }

        /// <summary>
        /// Basic One Dimentional 
        /// </summary>
        public static void BasicElasticCollision1D(
            ref float v1, ref float v2, ref float m1, ref float m2,
            out float v1f, out float v2f)
        {
            // Both calls only read their ref inputs, so the order of the two calls does not
            // matter.
            BasicElasticCollision1D(ref v1, ref v2, ref m1, ref m2, out v1f);
            // Mirrored arguments give body 2's final velocity.
            BasicElasticCollision1D(ref v2, ref v1, ref m2, ref m1, out v2f);
        }

        /// <summary>
        /// Takes a normal vector and creates its tangent to the right
        /// </summary>
        /// <param name="v">normal vector</param>
        /// <returns>Vector tangant to the right of vector v</returns>
        public static Vector2 NormalToTangent2D(Vector2 v)
        {
            // Rotates by 90 degrees while keeping the length, so a unit normal gives a unit
            // tangent. Example: (1, 0) becomes (0, 1).
            return new Vector2(-v.Y, v.X);
        }

        /// <summary>
        /// Projects a vector onto a unit normal and its tangent.
        /// Use the output to send values to BasicInelasticCollision1D
        /// </summary>
        public static void Shift2DTo1DCollisionSpace(
            ref Vector2 unitNormal, ref Vector2 unitTangent, ref Vector2 target,
            out float normalScalar, out float tangentScalar)
        {
            // Both axes must be unit length and perpendicular for these dot products to be the
            // components of target.
            Vector2.Dot(ref unitNormal, ref target, out normalScalar);
            Vector2.Dot(ref unitTangent, ref target, out tangentScalar);
        }

        /// <summary>
        /// Reverse of Shift2DTo1DCollisionSpace
        /// </summary>
        /// <param name="normalScalar">Velocity along normal</param>
        /// <param name="tangentScalar">Velocity along tangent</param>
        public static void Shift1DTo2DCollisionSpace(
            ref Vector2 unitNormal, ref Vector2 unitTangent, ref float normalScalar, ref float tangentScalar,
            out Vector2 finalVector)
        {
            // Exact inverse of Shift2DTo1DCollisionSpace only when the axes are orthonormal.
            finalVector = (normalScalar * unitNormal) + (tangentScalar * unitTangent);
        }

        /// <summary>
        /// Resolves the collision of specific vectors with a coefficient of restitution.
        /// </summary>
        /// <param name="loc1">Collision location of ELF 1</param>
        /// <param name="loc2">Collision location of ELF 2</param>
        /// <param name="velocity1">Initial velocity of ELF 1</param>
        /// <param name="velocity2">Initial velocity of ELF 2</param>
        /// <param name="mass1">Mass of ELF 1</param>
        /// <param name="mass2">Mass of ELF 2</param>
        /// <param name="velocity1Final">Final velocity of ELF 1</param>
        /// <param name="velocity2Final">Final velocity of ELF 2</param>
        public static void BasicInelasticCollision2D(float coefRest, Vector2 loc1, Vector2 loc2, Vector2 velocity1, Vector2 velocity2, float mass1, float mass2,
                                                              out Vector2 velocity1Final, out Vector2 velocity2Final)
        {
            // Copies the by-value arguments so the ref overload can be reused; the caller's
            // variables are not changed.
            BasicInelasticCollision2D(ref coefRest, ref loc1, ref loc2, ref velocity1, ref velocity2, ref mass1, ref mass2, 
                                       out velocity1Final, out velocity2Final);
        }

        /// <summary>
        /// Resolves the collision of specific vectors with a coefficient of restitution.
        /// </summary>
        /// <param name="loc1">Collision location of ELF 1</param>
        /// <param name="loc2">Collision location of ELF 2</param>
        /// <param name="velocity1">Initial velocity of ELF 1</param>
        /// <param name="velocity2">Initial velocity of ELF 2</param>
        /// <param name="mass1">Mass of ELF 1</param>
        /// <param name="mass2">Mass of ELF 2</param>
        /// <param name="velocity1Final">Final velocity of ELF 1</param>
        /// <param name="velocity2Final">Final velocity of ELF 2</param>
        public static void BasicInelasticCollision2D(ref float coefRest, ref Vector2 loc1, ref Vector2 loc2, ref Vector2 velocity1, ref Vector2 velocity2, 
                                                                     ref float mass1, ref float mass2, 
                                                                     out Vector2 velocity1Final, out Vector2 velocity2Final)
        {
            // If loc1 equals loc2 the difference is zero and normalizing gives NaN components,
            // which then spread through every output.
            Vector2 unitNormal = Vector2.Normalize(loc2 - loc1);
            // Tangent is built from the normal so the two axes stay orthonormal.
            Vector2 unitTangent = NormalToTangent2D(unitNormal);

            float velocity1Normal, velocity1Tangent;
            XELPhysicsHelp.Shift2DTo1DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity1, out velocity1Normal, out velocity1Tangent);

            float velocity2Normal, velocity2Tangent;
            XELPhysicsHelp.Shift2DTo1DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity2, out velocity2Normal, out velocity2Tangent);

            float velocity1Normal_Out, velocity2Normal_Out;
            // Only the normal parts take part in the collision, so there is no friction along the
            // tangent.
            XELPhysicsHelp.BasicInelasticCollision1D(
                ref coefRest, ref velocity1Normal, ref velocity2Normal, ref mass1, ref mass2, 
                out velocity1Normal_Out, out velocity2Normal_Out);

            // Each body keeps its own original tangent velocity.
            XELPhysicsHelp.Shift1DTo2DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity1Normal_Out, ref velocity1Tangent, out velocity1Final);
            XELPhysicsHelp.Shift1DTo2DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity2Normal_Out, ref velocity2Tangent, out velocity2Final);
        }

        /// <summary>
        /// Resolves the collision of specific vectors assuming that no energy is lost..
        /// </summary>
        /// <param name="loc1">Collision location of ELF 1</param>
        /// <param name="loc2">Collision location of ELF 2</param>
        /// <param name="velocity1">Initial velocity of ELF 1</param>
        /// <param name="velocity2">Initial velocity of ELF 2</param>
        /// <param name="mass1">Mass of ELF 1</param>
        /// <param name="mass2">Mass of ELF 2</param>
        /// <param name="velocity1Final">Final velocity of ELF 1</param>
        /// <param name="velocity2Final">Final velocity of ELF 2</param>
        public static void BasicElasticCollision2D(Vector2 loc1, Vector2 loc2, Vector2 velocity1, Vector2 velocity2, float mass1, float mass2,
                                                              out Vector2 velocity1Final, out Vector2 velocity2Final)
        {
            // Copies the arguments so the ref overload can be reused.
            BasicElasticCollision2D(ref loc1, ref loc2, ref velocity1, ref velocity2, ref mass1, ref mass2, out velocity1Final, out velocity2Final);
        }
        /// <summary>
        /// Resolves the collision of specific vectors assuming that no energy is lost..
        /// </summary>
        /// <param name="loc1">Collision location of ELF 1</param>
        /// <param name="loc2">Collision location of ELF 2</param>
        /// <param name="velocity1">Initial velocity of ELF 1</param>
        /// <param name="velocity2">Initial velocity of ELF 2</param>
        /// <param name="mass1">Mass of ELF 1</param>
        /// <param name="mass2">Mass of ELF 2</param>
        /// <param name="velocity1Final">Final velocity of ELF 1</param>
        /// <param name="velocity2Final">Final velocity of ELF 2</param>
        public static void BasicElasticCollision2D(ref Vector2 loc1, ref Vector2 loc2, ref Vector2 velocity1, ref Vector2 velocity2, 
                                                                ref float mass1, ref float mass2, 
                                                                out Vector2 velocity1Final, out Vector2 velocity2Final)
        {
            // Same as the inelastic version: coincident locations produce NaN.
            Vector2 unitNormal = Vector2.Normalize(loc2 - loc1);
            Vector2 unitTangent = NormalToTangent2D( unitNormal );

            float velocity1Normal, velocity1Tangent;
            XELPhysicsHelp.Shift2DTo1DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity1, out velocity1Normal, out velocity1Tangent);

            float velocity2Normal, velocity2Tangent;
            XELPhysicsHelp.Shift2DTo1DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity2, out velocity2Normal, out velocity2Tangent);

            float velocity1Normal_Out, velocity2Normal_Out;
            // Kinetic energy along the normal is conserved here, unlike the coefficient-based
            // version.
            XELPhysicsHelp.BasicElasticCollision1D(
                ref velocity1Normal, ref velocity2Normal, ref mass1, ref mass2, 
                out velocity1Normal_Out, out velocity2Normal_Out);

            XELPhysicsHelp.Shift1DTo2DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity1Normal_Out, ref velocity1Tangent, out velocity1Final);
            XELPhysicsHelp.Shift1DTo2DCollisionSpace(
                ref unitNormal, ref unitTangent, ref velocity2Normal_Out, ref velocity2Tangent, out velocity2Final);
        }
        
    }
}
