/*
 * Keeps one global, static map from each control to the style definitions recorded for it, which
 * the debug window reads. Active is a switch that the debug window turns on. Set replaces a
 * control's list, Add appends to it and creates it when missing, and Get returns null for an
 * unknown control.
 */
using System.Collections.Generic;

namespace XEL.GUI.Debug
{
	public class StyleAttachments
	{
		public static Dictionary<Control, List<StyleDefinition>> Map = new Dictionary<Control, List<StyleDefinition>>();
		public static bool Active = false;
		public static bool Changed = true;

		public static void ClearAll()
		{
			Map.Clear();
		}

		public static void Remove(Control ctrl)
		{
			if (Map.ContainsKey(ctrl))
			{
				Map.Remove(ctrl);
			}
		}

		public static void Set(Control ctrl, List<StyleDefinition> attachments)
		{
			if (Map.ContainsKey(ctrl))
			{
				Map[ctrl] = attachments;
			}
			else
			{
				Map.Add(ctrl, attachments);
			}
		}

		public static List<StyleDefinition> Get(Control ctrl)
		{
			if (Map.ContainsKey(ctrl))
			{
				return Map[ctrl];
			}

			return null;
		}

		public static void Clear(Control ctrl)
		{
			if (Map.ContainsKey(ctrl))
			{
				// Empties the list but keeps the entry, so Get then returns an empty list rather
				// than null.
				Map[ctrl].Clear();
				Changed = true;
			}
		}

		public static void Add(Control ctrl, StyleDefinition attachment)
		{
			if (!Map.ContainsKey(ctrl))
			{
				Map.Add(ctrl, new List<StyleDefinition>());
			}

			Map[ctrl].Add(attachment);
		}
	}
}
