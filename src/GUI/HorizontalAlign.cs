using Microsoft.Xna.Framework;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.Windows.Forms.VisualStyles;
using XEL.Graphics;
using System.Drawing.Design;
using Microsoft.Xna.Framework.Graphics;
using System.Dynamic;

namespace XEL.GUI
{
    /// <summary>
    /// Horizontal placement inside the space available.
    /// </summary>
    public enum HorizontalAlign
    {
        Left,
        Center,
        Right
    }
}
