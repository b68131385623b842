using System;

using Microsoft.Xna.Framework;

namespace XEL.GUI {
    /// <summary>
    /// Serves as historical event invoker by location
    /// </summary>
    public class ControlEvents : EventTable {
        // global event transmission
        public const string DIALOG_RESPONSE = "DialogResponse";
        /// <summary>
        /// The string values are the keys in the event table. Renaming one detaches every handler
        /// registered under the old name.
        /// </summary>
        public const string CHECK_CHANGED = "CheckChanged";

        // generic interaction
        public const string FOCUS = "Focus";
        public const string UNFOCUS = "Unfocus";
        public const string SELECT = "Select";
        public const string DESELECT = "Deselect";

        // list interaction
        public const string SELECT_ITEM = "SelectItem";
        public const string DESELECT_ITEM = "DeselectItem";

        // formatting
        public const string UPDATE = "Update";
        public const string DESTROY = "Destroy";

        // dragging
        public const string START_DRAG = "StartDrag";
        public const string WHILE_DRAG = "WhileDrag";
        public const string CANCEL_DRAG = "CancelDrag";
        public const string DROP = "Drop";
        public const string CATCH_DROP = "CatchDrop";

        // mouse events
        public const string MOUSE_LEFT_DOWN = "MouseLeftDown";
        public const string WHILE_MOUSE_LEFT_DOWN = "WhileMouseLeftDown";
        public const string MOUSE_LEFT_CLICK = "MouseLeftClick";
        public const string MOUSE_LEFT_UP = "MouseLeftUp";
        public const string DOUBLE_LEFT_CLICK = "DoubleLeftClick";
        public const string MOUSE_RIGHT_DOWN = "MouseRightDown";
        public const string WHILE_MOUSE_RIGHT_DOWN = "WhileMouseRightDown";
        public const string MOUSE_RIGHT_CLICK = "MouseRightClick";
        public const string MOUSE_RIGHT_UP = "MouseRightUp";
        public const string DOUBLE_RIGHT_CLICK = "DoubleRightClick";
        public const string MOUSE_MIDDLE_DOWN = "MouseMiddleDown";
        public const string WHILE_MOUSE_MIDDLE_DOWN = "WhileMouseMiddleDown";
        public const string MOUSE_MIDDLE_CLICK = "MouseMiddleClick";
        public const string MOUSE_MIDDLE_UP = "MouseMiddleUp";
        public const string DOUBLE_MIDDLE_CLICK = "DoubleMiddleClick";
        public const string MOUSE_ENTER = "MouseEnter";
        public const string WHILE_MOUSE_OVER = "WhileMouseOver";
        public const string MOUSE_MOVE = "MouseMove";
        public const string MOUSE_EXIT = "MouseExit";

        //touch events
        public const string TOUCH_ENTER = "TouchEnter";
        public const string WHILE_TOUCH_OVER = "WhileTouchOver";
        public const string TOUCH_MOVE = "TouchMove";
        public const string TOUCH_EXIT = "TouchExit";

        // keyboard events
        public const string KEY_DOWN = "KeyDown";
        public const string KEY_PRESS = "KeyPress";
        public const string KEY_UP = "KeyUp";

        /// <summary>
        /// This constructor passes the table to copy on to EventTable, which decides what is
        /// copied.
        /// </summary>
        public ControlEvents() : base() { }
        public ControlEvents(ControlEvents toCopy) : base(toCopy) { }
        // global event transmission
        /// <summary>
        /// Calls while control is being dragged by the user.
        /// Useful for drag-and-drop
        /// </summary>
        public event ControlEventHandler OnStartDrag { add { Add(START_DRAG, value); } remove { Remove(START_DRAG, value); } }
        /// <summary>
        /// Calls when control is dragged far enough off the boundaries of its parent.
        /// </summary>
        public event ControlEventHandler OnCancelDrag { add { Add(CANCEL_DRAG, value); } remove { Remove(CANCEL_DRAG, value); } }
        /// <summary>
        /// Calls on mouse up while dragging over this control
        /// </summary>
        public event ControlEventHandler OnDrop { add { Add(DROP, value); } remove { Remove(DROP, value); } }
        /// <summary>
        /// Calls while the control is being dragged
        /// </summary>
        public event ControlEventHandler WhileDrag { add { Add(WHILE_DRAG, value); } remove { Remove(WHILE_DRAG, value); } }
        /// <summary>
        /// Calls on update only if you are dragging over the control
        /// </summary>
        public event ControlEventHandler OnCatchDrop { add { Add(CATCH_DROP, value); } remove { Remove(CATCH_DROP, value); } }
        /// <summary>
        /// Calls once per gamestate update
        /// </summary>
        public event ControlEventHandler OnUpdate { add { Add(UPDATE, value); } remove { Remove(UPDATE, value); } }
        /// <summary>
        /// Calls on control destruction
        /// </summary>
        public event ControlEventHandler OnDestroy { add { Add(DESTROY, value); } remove { Remove(DESTROY, value); } }
        /// <summary>
        /// Contains a value of what was clicked. Typically of <see cref="DialogResult">Null, OK, Yes, No, Cancel</see>
        /// </summary>
        public event ControlEventHandler OnDialogResponse { add { Add(DIALOG_RESPONSE, value); } remove { Remove(DIALOG_RESPONSE, value); } }
        /// <summary>
        /// On check change event status
        /// </summary>
        public event ControlEventHandler OnCheckChanged { add { Add(CHECK_CHANGED, value); } remove { Remove(CHECK_CHANGED, value); } }

        // generic interaction
        /// <summary>
        /// Calls when control gains focus for typing and unfocusing events
        /// </summary>
        public event ControlEventHandler OnFocus { add { Add(FOCUS, value); } remove { Remove(FOCUS, value); } }
        /// <summary>
        /// Calls on control losing focus
        /// </summary>
        public event ControlEventHandler OnUnFocus { add { Add(UNFOCUS, value); } remove { Remove(UNFOCUS, value); } }
        /// <summary>
        /// Calls when list is selecting an item
        /// </summary>
        public event ControlEventHandler OnSelectItem { add { Add(SELECT_ITEM, value); } remove { Remove(SELECT_ITEM, value); } }
        /// <summary>
        /// Calls when list is deselecting an item as well as if the item is being replaced by multiselect
        /// </summary>
        public event ControlEventHandler OnDeSelectItem { add { Add(DESELECT_ITEM, value); } remove { Remove(DESELECT_ITEM, value); } }
        /// <summary>
        /// Calls when a control is being selected
        /// </summary>
        public event ControlEventHandler OnSelect { add { Add(SELECT, value); } remove { Remove(SELECT, value); } }
        /// <summary>
        /// Calls when control is deselecting
        /// </summary>
        public event ControlEventHandler OnDeSelect { add { Add(DESELECT, value); } remove { Remove(DESELECT, value); } }

        // mouse events
        /// <summary>
        /// Calls on Left DownClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseLeftDown { add { Add(MOUSE_LEFT_DOWN, value); } remove { Remove(MOUSE_LEFT_DOWN, value); } }
        /// <summary>
        /// Calls continuously while the mouse is pressed down over the control or off of it.
        /// </summary>
        public event ControlEventHandler WhileMouseLeftDown { add { Add(WHILE_MOUSE_LEFT_DOWN, value); } remove { Remove(WHILE_MOUSE_LEFT_DOWN, value); } }
        /// <summary>
        /// Calls on LeftClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnLeftClick { add { Add(MOUSE_LEFT_CLICK, value); } remove { Remove(MOUSE_LEFT_CLICK, value); } }
        /// <summary>
        /// Calls on Left UpClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseLeftUp { add { Add(MOUSE_LEFT_UP, value); } remove { Remove(MOUSE_LEFT_UP, value); } }

        /// <summary>
        /// Calls on LeftDoubleClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnDoubleLeftClick { add { Add(DOUBLE_LEFT_CLICK, value); } remove { Remove(DOUBLE_LEFT_CLICK, value); } }

        /// <summary>
        /// Calls on Right DownClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseRightDown { add { Add(MOUSE_RIGHT_DOWN, value); } remove { Remove(MOUSE_RIGHT_DOWN, value); } }
        /// <summary>
        /// Calls continuously while the mouse is pressed down over the control or off of it.
        /// </summary>
        public event ControlEventHandler WhileMouseRightDown { add { Add(WHILE_MOUSE_RIGHT_DOWN, value); } remove { Remove(WHILE_MOUSE_RIGHT_DOWN, value); } }
        /// <summary>
        /// Calls on RightClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnRightClick { add { Add(MOUSE_RIGHT_CLICK, value); } remove { Remove(MOUSE_RIGHT_CLICK, value); } }
        /// <summary>
        /// Calls on Right UpClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseRightUp { add { Add(MOUSE_RIGHT_UP, value); } remove { Remove(MOUSE_RIGHT_UP, value); } }

        /// <summary>
        /// Calls on RightDoubleClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnDoubleRightClick { add { Add(DOUBLE_RIGHT_CLICK, value); } remove { Remove(DOUBLE_RIGHT_CLICK, value); } }

        /// <summary>
        /// Calls on Middle DownClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseMiddleDown { add { Add(MOUSE_MIDDLE_DOWN, value); } remove { Remove(MOUSE_MIDDLE_DOWN, value); } }
        /// <summary>
        /// Calls continuously while the mouse is pressed down over the control or off of it.
        /// </summary>
        public event ControlEventHandler WhileMouseMiddleDown { add { Add(WHILE_MOUSE_MIDDLE_DOWN, value); } remove { Remove(WHILE_MOUSE_MIDDLE_DOWN, value); } }
        /// <summary>
        /// Calls on MiddleClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMiddleClick { add { Add(MOUSE_MIDDLE_CLICK, value); } remove { Remove(MOUSE_MIDDLE_CLICK, value); } }

        /// <summary>
        /// Calls on Middle UpClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseMiddleUp { add { Add(MOUSE_MIDDLE_UP, value); } remove { Remove(MOUSE_MIDDLE_UP, value); } }

        /// <summary>
        /// Calls on MiddleDoubleClick over the control with a mouse, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnDoubleMiddleClick { add { Add(DOUBLE_MIDDLE_CLICK, value); } remove { Remove(DOUBLE_MIDDLE_CLICK, value); } }

        /// <summary>
        /// Calls on mouse entering hitbox storing <see cref="ControlState"/>
        /// </summary>
        public event ControlEventHandler OnMouseEnter { add { Add(MOUSE_ENTER, value); } remove { Remove(MOUSE_ENTER, value); } }
        /// <summary>
        /// Calls continuously while the mouse is hovering over this control, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler WhileMouseOver { add { Add(WHILE_MOUSE_OVER, value); } remove { Remove(WHILE_MOUSE_OVER, value); } }
        /// <summary>
        /// Calls whenever the mouse is moving over the control, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseMove { add { Add(MOUSE_MOVE, value); } remove { Remove(MOUSE_MOVE, value); } }
        /// <summary>
        /// Calls along <see cref="OnMouseEnter"/>, and when the mouse moves away from the control, passing mouse's position in <see cref="Vector2">screen-space</see>
        /// </summary>
        public event ControlEventHandler OnMouseExit { add { Add(MOUSE_EXIT, value); } remove { Remove(MOUSE_EXIT, value); } }

        //touch events
        /// <summary>
        /// Calls on touch entering hitbox storing <see cref="ControlState"/>
        /// </summary>
        public event ControlEventHandler OnTouchEnter { add { Add(TOUCH_ENTER, value); } remove { Remove(TOUCH_ENTER, value); } }
        /// <summary>
        /// Calls continuously while the touch is hovering over this control
        /// </summary>
        public event ControlEventHandler WhileTouchOver { add { Add(WHILE_TOUCH_OVER, value); } remove { Remove(WHILE_TOUCH_OVER, value); } }
        /// <summary>
        /// Calls whenever the touch is moving over the control
        /// </summary>
        public event ControlEventHandler OnTouchMove { add { Add(TOUCH_MOVE, value); } remove { Remove(TOUCH_MOVE, value); } }
        /// <summary>
        /// Calls along <see cref="OnTouchEnter"/>, and when the touch moves away from the control
        /// </summary>
        public event ControlEventHandler OnTouchExit { add { Add(TOUCH_EXIT, value); } remove { Remove(TOUCH_EXIT, value); } }

        /// <summary>
        /// Calls on KeyDown over the control's focus, passing KeyboardState before and after followed by the key that was pressed.
        /// </summary>
        public event ControlEventHandler OnKeyDown { add { Add(KEY_DOWN, value); } remove { Remove(KEY_DOWN, value); } }

        /// <summary>
        /// Calls on KeyPress (IE held KeyDown) over the control's focus, passing KeyboardState before and after followed by the key that was pressed.
        /// </summary>
        public event ControlEventHandler OnKeyPress { add { Add(KEY_PRESS, value); } remove { Remove(KEY_PRESS, value); } }

        /// <summary>
        /// Calls on KeyUp over the control's focus, passing KeyboardState before and after followed by the key that was pressed.
        /// </summary>
        public event ControlEventHandler OnKeyUp { add { Add(KEY_UP, value); } remove { Remove(KEY_UP, value); } }

        /// <summary>
        /// Safely invokes a GUI event with the passed arguments
        /// </summary>
        /// <param name="name">Name of the <see cref="ControlEvents"/> target</param>
        /// <param name="args">Arguments to pass</param>
        public override void Invoke(string name, params object[] args) {
            // Get returns null when no handler is registered under the name, so local handlers run
            // only for names that have an entry. Global forwarding below still happens either way.
            Delegate o = Get(name);
            if(o != null) {
                // DynamicInvoke binds the args array to the handler's parameters at run time. A
                // count or type mismatch surfaces here as an exception, and this overload does not
                // catch it.
                eventTable[name].DynamicInvoke(args);
            }

            // The global table is itself a ControlEvents, so it runs this same method. Without the
            // reference check it would forward to itself and recurse without end. Because of the
            // check, a global listener sees each event once: local handlers first, then the global
            // ones.
            if(Xel.GUI!=null && Xel.GUI.GlobalEvents!=null && Xel.GUI.GlobalEvents != this) {
                Xel.GUI.GlobalEvents.Invoke(name, args);
            }
        }
        /// <summary>
        /// Safely invokes a GUI event with just the control alone
        /// </summary>
        /// <param name="name">Name of the <see cref="ControlEvents"/> target</param>
        /// <param name="sender">Control to pass</param>
        public void Invoke(string name, Control sender) {
            // Any exception from a handler or from the global forward is swallowed. If one handler
            // throws, the handlers after it in the invocation list do not run, and the event is
            // not forwarded globally.
            try {
                // Uses the typed delegate instead of DynamicInvoke, so the handler is called
                // directly with the single control argument.
                ControlEventHandler gameEventH = Get<ControlEventHandler>(name);
                if(gameEventH != null) {
                    gameEventH(sender);
                }

                // The self check has the same role as in the params overload: the global table
                // must not forward to itself.
                if(Xel.GUI != null && Xel.GUI.GlobalEvents != null && Xel.GUI.GlobalEvents != this) {
                    Xel.GUI.GlobalEvents.Invoke(name, sender);
                }
            }catch {
            }
        }

        /// <summary>
        /// Used to register a callback to the given event name.
        /// </summary>
        /// <param name="name">Name of event, will be instantly cast to type <see cref="ControlEventHandler"/></param>
        /// <param name="del"><see cref="Delegate"/> to register</param>
        public void Add(string name, ControlEventHandler del) {
            // Every event accessor above routes through this method, so all handlers for one name
            // are kept as a single combined delegate.
            ControlEventHandler eventH = Get<ControlEventHandler>(name);
            if(eventH != null) {
                // Delegate.Combine appends the new handler to the end, so handlers fire in the
                // order they were added. Adding the same handler twice makes it fire twice.
                eventTable[name] = (ControlEventHandler)Delegate.Combine(eventH, del);
            }else {
                // This is the first handler for this name, so the entry is set instead of
                // combining with nothing; a name left with a null entry by Create is set the same way.
                eventTable[name] = del;
            }
        }
        /// <summary>
        /// Used to remove a callback, by name, of the given <see cref="Delegate"/>
        /// </summary>
        /// <param name="name">Name of event to remove, will be instantly cast to type <see cref="ControlEventHandler"/></param>
        /// <param name="del"><see cref="Delegate"/> to deregister</param>
        public void Remove(string name, ControlEventHandler del) {
            // Removing from a name that has no entry does nothing.
            ControlEventHandler eventH = Get<ControlEventHandler>(name);
            if (eventH != null) {
                // Delegate.Remove drops the last occurrence of the handler only. If the handler is
                // not in the list, the list comes back unchanged.
                ControlEventHandler remaining = (ControlEventHandler)Delegate.Remove(eventH, del);
                // Once the last handler is gone, the entry is deleted rather than kept as null, so
                // Get returns null and Invoke skips the call.
                if (remaining == null) {
                    eventTable.Remove(name);
                }
                else {
                    eventTable[name] = remaining;
                }
            }
        }
    }
}
