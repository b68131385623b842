/*
 * Declares one conversion method that takes container-axis floats for X and Y and returns an
 * IScalarHostTwo.
 */
using Microsoft.Xna.Framework;
using XEL.Graphics;
using Microsoft.Xna.Framework.Graphics;
using System.Dynamic;

namespace XEL.GUI
{
    public interface IScalarHostTwo
    {
        IScalarHostTwo ToOffsetI(float containerAxisX, float containerAxisY);
    }
}
