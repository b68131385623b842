/*
 * Declares one conversion method that takes a single container-axis float and returns an
 * IScalarHostOne.
 */
using Microsoft.Xna.Framework;
using XEL.Graphics;
using Microsoft.Xna.Framework.Graphics;
using System.Dynamic;

namespace XEL.GUI
{
    public interface IScalarHostOne
    {
        IScalarHostOne ToOffsetI(float containerAxis);
    }
}
