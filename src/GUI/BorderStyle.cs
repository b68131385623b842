/*
 * Names three border drawing styles: solid, dashed and ridged.
 */
using Microsoft.Xna.Framework;
using XEL.Graphics;

namespace XEL.GUI
{
    public enum BorderStyle
    {
        Solid,
        Dashed,
        Ridged
    }
}
