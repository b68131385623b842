/*
 * Picks GUI controls by name, group, type name, state flags and relations to ancestors or
 * children, using a short text syntax. Parse turns a string such as "$Button#ok ^#main" into a
 * selector and recurses for the part after a relation symbol; the implicit conversion lets a
 * string stand wherever a selector is expected. Matches is the one test behind every lookup
 * method; the Get and Filter overloads differ only in whether they scan a flat list, one level of
 * children or the whole subtree. ToString writes a selector back in the same syntax.
 */
namespace XEL.GUI
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  
  public class ControlSelector
  {
    /// <summary>
    /// Symbols of the selector syntax: the wildcard, then the property prefixes for type, name,
    /// group and state, then the relations for an ancestor and a child.
    /// </summary>
    public const string
      sWILD   = "%",
      sTYPE   = "$",
      sNAME   = "#",
      sGROUP  = ".",
      sSTATE  = ":",
      sPARENT = "^",
      sCHILD  = "+";
    
    /// <summary>
    /// A null field, or a Flags with no value, puts no constraint on that property.
    /// </summary>
    public string    Name;
    public string    Group;
    public string    TypeName;
    public ControlSelector  Parent;
    public ControlSelector  Child;
    public ControlFlags? Flags;
    
    public Control Get(IEnumerable<Control> controls)
    {
      foreach (Control c in controls)
        if (this.Matches(c))
          return c;
          
      return null;
    }
    public List<Control> Filter(IEnumerable<Control> controls)
    {
      List<Control> found = new List<Control>();
      
      foreach (Control c in controls)
        if (this.Matches(c))
          found.Add(c);
          
      return found;
    }
    /// <summary>
    /// Only the control and its direct children are tried, the control first.
    /// </summary>
    public Control GetDirect(Control control)
    {
      if (this.Matches(control))
        return control;
        
      if (control.Children != null)
        return this.Get(control.Children);
        
      return null;
    }
    public List<Control> FilterDirect(Control control)
    {
      List<Control> found = new List<Control>();
      
      if (this.Matches(control))
        found.Add(control);
      
      if (control.Children != null)
        found.AddRange(this.Filter(control.Children));
        
      return found;
    }
    
    #region Recursive 
    /// <summary>
    /// Depth-first, the control before its children and the children in list order, so the first
    /// match in that order wins.
    /// </summary>
    public Control Get(Control control)
    {
      if (this.Matches(control))
        return control;
        
      if (control.Children != null)
        for (int i = 0; i < control.Children.Count; i++)
        {
          Control result = this.Get(control.Children[i]);
          if (result != null)
            return result;
        }
        
      return null;
    }
    /// <summary>
    /// The same walk, but children are tried from last to first; the control itself is still tested
    /// before any child.
    /// </summary>
    public Control GetReverse(Control control)
    {
      if (this.Matches(control))
        return control;
        
      if (control.Children != null)
        for (int i = control.Children.Count - 1; i >= 0; i--)
        {
          Control result = GetReverse(control.Children[i]);
          if (result != null)
            return result;
        }
        
      return null;
    }
    /// <summary>
    /// Collects every match in the subtree, in the order Get visits them.
    /// </summary>
    public List<Control> Filter(Control control)
    {
      List<Control> found = new List<Control>();
      
      if (this.Matches(control))
        found.Add(control);
      
      if (control.Children != null)
        for (int i = 0; i < control.Children.Count; i++)
          found.AddRange(this.Filter(control.Children[i]));
          
      return found;
    }
    #endregion
    
    public bool Matches(Control c)
    {
      // Every criterion that is set must hold; && stops at the first failure, so the parent and
      // child walks run only after the cheaper tests pass.
      return this.MatchesName(c) &&
             this.MatchesGroup(c) &&
             this.MatchesType(c) &&
             this.MatchesFlags(c) &&
             this.MatchesParent(c) &&
             this.MatchesChild(c);
    }
    public bool MatchesName(Control c)
    {
      if (this.Name == null)
        return true;
      return CheckWildString(this.Name, c.Name);
    }
    public bool MatchesGroup(Control c)
    {
      if (this.Group == null)
        return true;
      // Each of the control's space-separated groups is tried on its own.
      return c.Groups.Any(g => CheckWildString(this.Group, g));
    }
    public bool MatchesType(Control c)
    {
      if (this.TypeName == null)
        return true;
      return CheckWildString(this.TypeName, c.GetType().Name);
    }
    public bool MatchesFlags(Control c)
    {
      if (this.Flags.HasValue)
      {
        ControlFlags f = this.Flags.Value;
        // Every flag in the selector must be set on the control, and extra flags on the control
        // are allowed, e.g. A|B matches A|B|C but not A alone.
        return (c.Flags & f) == f;
      }
      return true;
    }
    public bool MatchesChild(Control c)
    {
      if (this.Child == null)
        return true;
      
      // Only direct children are tested, but each with its full Matches, so a nested Child
      // selector reaches further down.
      if (c.Children != null)
        for (int i = 0; i < c.Children.Count; i++)
          if (this.Child.Matches(c.Children[i]))
            return true;
            
      return false;
    }
    public bool MatchesParent(Control c)
    {
      if (this.Parent == null)
        return true;
        
      // Every ancestor up to the root is tried, not just the direct parent.
      while (c.Parent != null)
      {
        c = c.Parent;
        if (this.Parent.Matches(c))
          return true;
      }
      
      return false;
    }
    public static bool CheckWildString(string criteria, string check)
    {
      // Matching through this helper ignores case.
      return CheckWildCardString(criteria, check, sWILD[0], false);
    }
    public static bool CheckWildCardString(string criteria, string check, char wildcard, bool caseSensitive)
    {
      StringComparison comparison = caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase;
      // Fastest filter of the day
      if (criteria.Equals(check, comparison))
        return true;
        
      // Each literal piece must appear in order, the first at the start and the last at the end;
      // e.g. "ab%cd" splits into "ab" and "cd", and "abycd" matches but "xabycd" does not.
      string[]   criteriaParts = criteria.Split(new[]{wildcard});
      
      for (int i = 0; i < criteriaParts.Length; i++)
      {
        // Every piece but the last is taken at its first occurrence; the last is taken at its last
        // occurrence, so that it ends as late as possible.
        int index = (i == criteriaParts.Length - 1) ? check.LastIndexOf(criteriaParts[i], comparison) : check.IndexOf(criteriaParts[i], comparison);
        if (index == -1 || (i == 0 && index != 0))
          return false;
          
        // Strip away what we used on certainty of the
        // resulting string not containing any of the previous
        // stuff that would cause a false result.
        
        check = check.Substring(index + criteriaParts[i].Length, check.Length - index - criteriaParts[i].Length);
      }
      
      // The last criteria string was empty.
      if (check.Length == 0 || (check.Length > 0 && string.IsNullOrEmpty(criteriaParts.Last())))
        return true;
        
      return false;
    }
    
    public static ControlSelector Parse(string input)
    {
      ControlSelector output = new ControlSelector();
      
      string lastProp  = "";
      string getString = "";
      
      // Each character is a property symbol, which opens a value, a relation symbol, or text. Text
      // is collected only while a property is open and ends at the end of input or before the next
      // symbol or space. Characters outside an open property, such as the separating space, are
      // skipped.
      for (int i = 0; i < input.Length; i++)
      {
        string currentChar = input[i].ToString();
        bool   stopFlag = false;
        
        if (isPropertySymbol(currentChar))
        {
          if (lastProp.Length == 0)
            lastProp = currentChar;
        }
        else if (isRelationSymbol(currentChar))
        {
          if (lastProp.Length == 0)
          {
            lastProp = currentChar;
            // A relation closes this level at once, and the rest of the input after the symbol
            // becomes the nested selector.
            stopFlag = true;
          }
        }
        else if (lastProp.Length != 0)
        {
          getString += currentChar;
          
          if (i == input.Length - 1)
          {
            stopFlag = true;
          }
          else if (EndsText(input[i+1].ToString()))
          {
            stopFlag = true;
          }
        }
        
        if (stopFlag)
        {
          stopFlag = false;
          
          if (lastProp == sNAME)
          {
            output.Name = getString;
          }
          else if (lastProp == sGROUP)
          {
            output.Group = getString;
          }
          else if (lastProp == sTYPE)
          {
            output.TypeName = getString;
          }
          else if (lastProp == sSTATE)
          {
            // Flag names are matched ignoring case; Enum.Parse throws ArgumentException for a name
            // the enum does not define.
            output.Flags = (ControlFlags)Enum.Parse(typeof(ControlFlags), getString, true);
          }
          else if (lastProp == sPARENT || lastProp == sCHILD)
          {
            getString = input.Substring(i+1, input.Length - i - 1);
            stopFlag = true;
          }
          
          if (lastProp == sCHILD)
          {
            output.Child = Parse(getString);
          }
          else if (lastProp == sPARENT)
          {
            output.Parent = Parse(getString);
          }
          
          getString = "";
          lastProp = "";
        }
        
        // After a relation the loop ends, so each level holds at most one relation and later ones
        // belong to the nested selector, e.g. "#a ^#b ^#c" gives a parent selector #b whose own
        // parent is #c.
        if (stopFlag)
          break;
      }
      
      return output;
    }
    
    private static bool isRelationSymbol(string c)
    {
      return c == sPARENT || c == sCHILD;
    }
    private static bool isPropertySymbol(string c)
    {
      return c == sTYPE || c == sSTATE || c == sNAME || c == sGROUP;
    }
    private static bool isText(string c)
    {
      return char.IsLetter(c, 0) || char.IsNumber(c, 0) || c == sWILD || (char.IsSymbol(c, 0) && !isRelationSymbol(c) && !isPropertySymbol(c));
    }
    private static bool EndsText(string c)
    {
      return isPropertySymbol(c) || isRelationSymbol(c) || c == " ";
    }
    
    #region Type Conversion and String Parse
    public override string ToString()
    {
      string me = "";
      
      if (this.TypeName != null)
        me += sTYPE + this.TypeName;
      if (this.Name != null)
        me += sNAME + this.Name;
      if (this.Group != null)
        me += sGROUP + this.Group;
      if (this.Flags.HasValue)
        me += sSTATE + this.Flags.Value;
      // A selector with both Parent and Child writes only the Parent, in line with Parse, which
      // reads one relation per level.
      if (this.Parent != null)
        me += " " + sPARENT + Parent.ToString();
      else if (this.Child != null)
        me += " " + sCHILD + Child.ToString();
        
      return me;
    }
    public static implicit operator ControlSelector(string unparsedSelector)
    {
      return Parse(unparsedSelector);
    }
    #endregion
  }
}
