/*
 * Stores the GUIManager passed to its constructor in a private field and exposes nothing else.
 */
using XEL.Input;
using XEL.GUI.Controls;
using XEL.GUI.Layers;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace XEL.GUI
{
    public class GUIInput
    {
        private GUIManager gui;
        
        public GUIInput(GUIManager gui)
        {
            this.gui = gui;
        }
    }
}
