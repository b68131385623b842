using System;
using System.Collections.Generic;
using System.Linq;

namespace XEL
{
    /// <summary>
    /// A hash table of events, that can have any number of handlers.
    /// </summary>
    public class EventTable
    {
        /// <summary>
        /// Internal table of handlers.
        /// </summary>
        protected Dictionary<string, Delegate> eventTable;

        /// <summary>
        /// Creates a new instance of EventTable.
        /// </summary>
        public EventTable()
        {
            // Build our internal table
            eventTable = new Dictionary<string, System.Delegate>();
        }

        /// <summary>
        /// Creates a new instance of EventTable.
        /// </summary>
        public EventTable(EventTable toCopy)
        {
            // Build our internal table
            eventTable = new Dictionary<string, System.Delegate>(toCopy.eventTable);
        }

        /// <summary>
        /// Gets or Sets a handler in the table.
        /// Returns null if a handler does not exist with the specified name.
        /// </summary>
        /// <param name="name">Name of the handler</param>
        /// <returns>The delegate for the handler</returns>
        public Delegate this[string name]
        {
            get { return Get(name); }
            set { Set(name, value); }
        }

        /// <summary>
        /// Creates a new handler in the table if one with the 
        /// specified name does not already exist.  Otherwise 
        /// does nothing.
        /// </summary>
        /// <param name="name">A string representing the name of the event</param>
        public void Create(string name)
        {
            // Adding a null entry makes Has report true while Get still returns null, so Invoke
            // treats the event as having no handlers.
            if (eventTable.ContainsKey(name) == false)
            {
                // It doesn't exist, create it.
                eventTable.Add(name, null);
            }
        }

        /// <summary>
        /// Checks that a handler exists.
        /// </summary>
        /// <param name="name">A string representing the name of the event</param>
        /// <returns>True if the handler exists</returns>
        public bool Has(string name)
        {
            return eventTable.ContainsKey(name);
        }

        /// <summary>
        /// Gets a handler from the table.
        /// </summary>
        /// <param name="name">String, name of the event.</param>
        /// <returns>A reference to the delgate for the event.</returns>
        public Delegate Get(string name)
        {
            // A missing name yields null instead of the dictionary's KeyNotFoundException.
            if (Has(name))
                return eventTable[name];

            return null;
        }

        /// <summary>
        /// Gets a handler from the table.
        /// </summary>
        /// <param name="name">String, name of the event.</param>
        /// <returns>A reference to the delgate for the event.</returns>
        public EventHandlerType Get<EventHandlerType>(string name)
        {
            if (Has(name))
            {
                object obj = eventTable[name];
                // A stored delegate of a different type throws InvalidCastException here; a
                // missing name gives default, which is null for delegate types.
                return (EventHandlerType)obj;
            }

            return default(EventHandlerType);
        }

        /// <summary>
        /// Sets a handler in the table.  If a handler with the 
        /// specified name does not exist, it will be created automatically.
        /// </summary>
        /// <param name="name">A string representing the name of the handler</param>
        /// <param name="del">The delegate for the handler</param>
        public void Set(string name, Delegate del)
        {
            // The indexer assignment replaces every handler already stored under this name rather
            // than combining with them.
            eventTable[name] = del;
        }
        
        /// <summary>
        /// Invokes the specified handlers if any are registered.
        /// </summary>
        /// <param name="name">A string representing the name of the handler</param>
        /// <param name="args">The arguments passed to the handlers</param>
        public virtual void Invoke(string name, params object[] args)
        {
            Delegate handlers = Get(name);
            // DynamicInvoke needs args to match the delegate's parameters in count and type, or it
            // throws; exceptions thrown by handlers come back wrapped in
            // TargetInvocationException.
            if (handlers != null)
                eventTable[name].DynamicInvoke(args);
        }

        /// <summary>
        /// Adds a handler to the table.  If a handler with the 
        /// specified name does not exist, it will be created automatically.
        /// </summary>
        /// <param name="name">The name of the event</param>
        /// <param name="del">The handler for the event</param>
        public void Add(string name, Delegate del)
        {
            Delegate handlers = Get(name);
            // A name that exists with a null entry, as left by Create or Remove, is combined the
            // same way: Delegate.Combine of null and del gives del.
            eventTable[name] = Delegate.Combine(handlers, del);
        }

        /// <summary>
        /// Removes a handler from the table.
        /// </summary>
        /// <param name="name">The name of the event</param>
        /// <param name="del">The handler to be removed</param>
        public void Remove(string name, Delegate del)
        {
            Delegate handlers = Get(name);
            // When the last handler is removed, Delegate.Remove returns null and the name stays in
            // the table with a null entry.
            if (handlers != null)
                eventTable[name] = Delegate.Remove(handlers, del);
        }

        /// <summary>
        /// Clears all handlers from the specified event.
        /// </summary>
        /// <param name="name">The name of the event, and the events handlers</param>
        public void Clear(string name)
        {
            // Removes the name entirely, so afterwards Has returns false for it.
            if (Has(name))
                eventTable.Remove(name);
        }
    }
}
