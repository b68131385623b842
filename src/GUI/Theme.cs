/*
 * Keeps an ordered list of style definitions and uses it to style controls. AssembleFor merges the
 * Style of every matching definition, in list order, into a new Style, recording the matches while
 * the inspector is active. The ApplyTo methods hand a control, a list of controls or a whole tree
 * to each definition in turn.
 */
using System.Collections.Generic;
using XEL.GUI.Debug;


namespace XEL.GUI
{
  
  public class Theme
  {
    public string Name = "";
    public ResourceLoadType LoadType;
    public List<StyleDefinition> Entries;
    
    public Theme(string name)
    {
      Name = name;
      Entries = new List<StyleDefinition>();
    }
    
    public Theme(string name, List<StyleDefinition> styleDefs)
      : this(name)
    {
      this.Entries.AddRange(styleDefs);
    }
    
    public Theme(List<StyleDefinition> styleDefs)
      : this("", styleDefs)
    { }
    
    public Theme(string name, params StyleDefinition[] styleDefs)
      : this(name)
    {
      this.Entries.AddRange(styleDefs);
    }
    
    public Theme(params StyleDefinition[] styleDefs)
      : this("", styleDefs)
    { }
    
    public void Add(StyleDefinition def)
    {
      Entries.Add(def);
    }
    
    public void Add(params StyleDefinition[] defs)
    {
      Entries.AddRange(defs);
    }
    
    public Style AssembleFor(Control control)
    {
      // While the inspector is on, the matched definitions are recorded for the control, with an
      // empty list when none match.
      if (StyleAttachments.Active && StyleAttachments.Get(control) == null)
        StyleAttachments.Set(control, new List<StyleDefinition>());
      var outp = new Style();
      // Matching definitions are applied in list order, so a later entry's style is applied onto
      // the result after an earlier one.
      for (int i = 0; i < Entries.Count; i++)
      {
        if (Entries[i].Matches(control))
        {
          if (StyleAttachments.Active)
            StyleAttachments.Add(control, Entries[i]);
          Entries[i].Style.ApplyTo(outp);
        }
      }
      return outp;
    }
    
    public void ApplyTo(Control control)
    {
      // Walks the entries from last to first, so the first entry in the list is applied last.
      for (int i = Entries.Count - 1; i > -1; i--)
      {
        Entries[i].ApplyTo(control);
      }
    }
    
    public void ApplyTo(List<Control> controls)
    {
      for (int i = 0; i < controls.Count; i++)
      {
        ApplyTo(controls[i]);
      }
    }
    
    /// <summary>
    /// Depth-first: a control is styled before any of its children.
    /// </summary>
    public void ApplyToTree(Control control)
    {
      ApplyTo(control);
      for (int i = 0; i < control.Children.Count; i++)
      {
        ApplyToTree(control.Children[i]);
      }
    }
    
    public static Theme Parse(string str)
    {
      var outp = new Theme();
      return outp;
    }

    /// <summary>
    /// Each entry is followed by a newline, including the last one.
    /// </summary>
    public override string ToString ()
    {
      string outp = "";
      for (int i = 0; i < Entries.Count; i++)
      {
        outp += Entries[i] + "\n";
      }
      return outp;
    }
  }
}
