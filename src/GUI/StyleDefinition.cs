using System.Collections.Generic;
using System.Linq;
using XEL.GUI.Debug;

namespace XEL.GUI
{
  // defines a selector list and style combined. 
  public class StyleDefinition
  {
    /// <summary>
    /// A control matches when any one of these selectors matches it; an empty list matches nothing.
    /// </summary>
    public List<ControlSelector> Selectors;
    public Style Style;

    public StyleDefinition()
    {
      Selectors = new List<ControlSelector>();
      Style = new Style();
    }

    public StyleDefinition(IEnumerable<ControlSelector> selectors, Style style)
    {
      Selectors = selectors.ToList();
      this.Style = style;
    }

    /// <summary>
    /// Passes the arguments through the params constructor, which puts the single selector into a
    /// one-item array.
    /// </summary>
    public StyleDefinition(ControlSelector selector, Style style) : this(style, selector)
    {

    }

    public StyleDefinition(Style style, params ControlSelector[] selectors) : this(selectors, style)
    {
    }

    public bool Matches(Control control)
    {
      for (int i = 0; i < Selectors.Count; i++) {
        if (Selectors[i].Matches(control)) {
          return true;
        }
      }

      return false;
    }

    public Style CascadeTo(Style style)
    {
      // This definition's style is combined over the given style, so definitions applied later
      // take precedence.
      return Style.Combine(this.Style, style);
    }

    public void ApplyTo(Control control)
    {
      if (Matches(control)) {
        // Builds on CascadedStyleClean, so the order in which definitions are applied decides
        // which values win.
        control.CascadedStyleClean = CascadeTo(control.CascadedStyleClean);

        // This is a clunky way to debug style attachments, but the alternatives such as raising exceptions
        // turned out to be harder to debug, and still required adding a hook for checking the debug
        // flag so we can go from cleaner code here to potentially a lot more debugging if the
        // debug flag is on. 
        StyleAttachments.Add(control, this);
      }
    }

    public void ApplyTo(List<Control> controls)
    {
      for (int i = 0; i < controls.Count; i++) {
        ApplyTo(controls[i]);
      }
    }

    /// <summary>
    /// Depth-first: the parent is styled before its children, recursing through every level.
    /// </summary>
    public void ApplyToTree(Control control)
    {
      ApplyTo(control);
      for (int i = 0; i < control.Children.Count; i++) {
        ApplyToTree(control.Children[i]);
      }
    }

    public override string ToString()
    {
      string s = "";
      for (int i = 0; i < Selectors.Count; i++) {
        s += Selectors[i];
      }
      s += Style;
      return s;
    }
  }
}
