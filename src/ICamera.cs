/*
 * Declares a camera contract made of settable view and projection matrices.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace XEL
{
    public interface ICamera
    {
        Matrix View { get; set; }
        Matrix Projection { get; set; }
    }
}
