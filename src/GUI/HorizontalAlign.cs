/*
 * Horizontal placement choices for content: left, center or right.
 */
using Microsoft.Xna.Framework;
using XEL.Graphics;
using Microsoft.Xna.Framework.Graphics;
using System.Dynamic;

namespace XEL.GUI
{
    public enum HorizontalAlign
    {
        Left,
        Center,
        Right
    }
}
