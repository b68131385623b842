/*
 * A Label subtype whose only member is a parameterless constructor, so it behaves as a Label.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using XEL.GUI.Layers;
using Microsoft.Xna.Framework.Input;

namespace XEL.GUI.Controls
{
    public class ListItem : Label
    {
        public ListItem()
            : base()
        {

        }
    }
}
