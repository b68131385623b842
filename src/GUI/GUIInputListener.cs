/*
 * Routes one frame of keyboard and mouse input into the GUI, doing nothing without an input source
 * or while the game is inactive. Key events go only to the focus holder. Mouse input goes either
 * to the current drag target or to each control in the reversed input list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Input;

namespace XEL.GUI
{
    public class GUIInputListener
    {
        /// <summary>
        /// Must be assigned before Watch runs, since Watch reads the focus holder and drag target
        /// from it.
        /// </summary>
        public static GUIManager gui;
        public static void Watch(Screen screen)
        {
            if (Xel.Input == null) return;

            if (Xel.XELGame.IsActive_Real)
            {
                if (gui.FocusHolder != null)
                {
                    var k = Xel.Input.Keyboard;
                    if (k.IsActive)
                    {
                        if (k.AnyPressed)
                            gui.FocusHolder.Events.Invoke("KeyDown", gui.FocusHolder);
                        if (k.Current.AnyDown)
                            gui.FocusHolder.Events.Invoke("KeyPress", gui.FocusHolder);
                        if (k.AnyReleased)
                            gui.FocusHolder.Events.Invoke("KeyUp", gui.FocusHolder);
                    }
                }

                var mouseList = GetMouseList(screen);
                // During a drag, a held left button continues the drag, and a released one calls
                // DragDrop with the mouse list.
                if (gui.DragTarget != null)
                {
                    if (Xel.Input.Mouse.Current.Left)
                        gui.DragTarget.Drag();
                    else
                        gui.DragTarget.DragDrop(mouseList);
                }
                else
                {
                    var noMoreDown = true;
                    for (int i = 0; i < mouseList.Count; i++)
                    {
                        // The flag is passed by reference through the whole loop, so each control
                        // sees what earlier controls set.
                        mouseList[i].WatchMouseInput(ref noMoreDown);
                    }
                }
            }
        }
        public static List<Control> GetMouseList(Control root)
        {
            var list = root.ToInputList();
            list.Reverse();
            return list;
        }
    }
}
