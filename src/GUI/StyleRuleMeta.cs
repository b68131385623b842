/*
 * Holds runtime metadata for style rules, plus a few reflection helpers. StyleMeta keeps a static
 * table of StyleRuleMeta keyed by rule name and fills it from CSV text. Each row gives a name, a
 * type, an optional parent rule and property, child rule names, flags, and a default parsed
 * through the type's static Parse. After each load, parent and child links are refreshed for all
 * entries, and every rule's full set of ancestor names is precomputed so IsParent becomes a set
 * lookup. StoredConstructor and ScreenAnchor defer object creation until later, and SystemTheme
 * builds the base scroll bar and slider layout.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using Microsoft.Xna.Framework;
using XEL;

namespace XEL.GUI
{
    public class StoredConstructor //contains all the data to construct a new instance of an object as needed later
    {
        public Type CallerType;
        public object[] Args;

        public StoredConstructor(Type callerType, params object[] args)
        {
            CallerType = callerType;
            Args = args;
        }
        /// <summary>
        /// Takes the type as a type argument, so StoredConstructor.New&lt;Foo&gt;(1) records
        /// typeof(Foo) and one argument without creating anything yet.
        /// </summary>
        public static StoredConstructor New<T>(params object[] args) {

            return new StoredConstructor(typeof(T), args); 
        }
        public void SetArgs(params object[] args)
        {
            Args = args;
        }
        /// <summary>
        /// Builds a new instance on every call; nothing is cached, so two calls give two separate
        /// objects.
        /// </summary>
        public object Invoke()
        {
            return Construct(CallerType, Args);
        }


        public static Type[] GetTypes(params object[] args)
        {
            Type[] types = new Type[args.Length];
            for (int i = 0; i < args.Length; i++)
            {
                // A null arg has no runtime type, so every stored arg must be non-null for the
                // lookup to run.
                types[i] = args[i].GetType();
            }
            return types;
        }
        /// <summary>
        /// The public constructor is chosen by the runtime types of the stored args, so the args
        /// must fit a constructor's parameter list in count and type. For args (3, "a"), the lookup
        /// asks for a constructor taking (Int32, String).
        /// </summary>
        public static object Construct(Type callingType, params object[] args)
        {
            ConstructorInfo constructor = callingType.GetConstructor(GetTypes(args));
            return constructor.Invoke(args);
        }
        public static T Construct<T>(params object[] args)
        {
            return (T)Construct(typeof(T), args);
        }
        public override string ToString()
        {
            // Prints as {new Name(arg1, arg2)}, with --- in place of the name when no type is
            // stored.
            return String.Format("{{new {0}({1})}}", CallerType == null ? "---" : CallerType.Name, String.Join(", ", Args));
        }
    }

    public class ScreenAnchor : StoredConstructor
    {
        public ScreenAnchor(Type callerType, params object[] args)
            : base(callerType, args)
        { }
        public static ScreenAnchor New<T>(params object[] args)
        {

            return new ScreenAnchor(typeof(T), args);
        }
        /// <summary>
        /// The stored type must be Screen or derive from it, since the result is cast to Screen.
        /// </summary>
        public Screen CreateScreen()
        {
            return (Screen)Invoke();
        }
        /// <summary>
        /// Each GoTo builds a fresh screen instance before handing it to the manager.
        /// </summary>
        public void GoTo(GUIManager gui)
        {
            gui.Screen = CreateScreen();
        }
    }

    static class SystemTheme
    {
        /// <summary>
        /// Returns a new Theme on each call. The rules give full-size fore and back layers with
        /// white images, and let scroll bars and sliders draw outside their bounds. Vertical and
        /// horizontal scroll bars are pinned 28 wide along the right and bottom edges. Tracks are
        /// drawn 3 thick and inset 3 from each end, and 26-square grips are centred across the
        /// track by offsetting half their size.
        /// </summary>
        public static Theme Get()
        {
            return new Theme(
                new StyleDefinition(new Style { ForeColorSize = Scalar._100, BackColorSize = Scalar._100, BackGradientSize = Scalar._100, ForeGradientSize = Scalar._100, BackImageSize = Scalar._100, ForeImageSize = Scalar._100, BackImageColor = HSL.White, ForeImageColor = HSL.White, TextScale = 1}, ""),
                new StyleDefinition(new Style { Overflow = OverflowMode.Visible }, "$ScrollBarY", "$SliderY", "$ScrollBarX","$SliderX"),
                new StyleDefinition(new Style { X = Scalar._100 - 28, Y = 0, Width = 28, Height = Scalar._100 }, "$ScrollBarY"),
                new StyleDefinition(new Style { X = 0, Y = Scalar._100 - 28, Width = Scalar._100, Height = 28 }, "$ScrollBarX"),
                new StyleDefinition(new Style { Height = 3, Width = new Scalar(1, -6), X = 3, Y = new Scalar(.5f, -2) }, "." + Controls.Slider.TRACK_GROUP + "^$SliderX", "." + Controls.Slider.TRACK_GROUP + "^$ScrollBarX"),
                new StyleDefinition(new Style { Width = 3, Height = new Scalar(1, -6), Y = 3, X = new Scalar(.5f, -2) }, "." + Controls.Slider.TRACK_GROUP + "^$SliderY", "." + Controls.Slider.TRACK_GROUP + "^$ScrollBarY"),
                new StyleDefinition(new Style { Height = 26, Width = 26, Y = new Scalar(.5f, -13) }, "$Grip." + Controls.Slider.GRIP_GROUP + "^$SliderX", "$Grip." + Controls.Slider.GRIP_GROUP + "^$ScrollBarX"),
                new StyleDefinition(new Style { Height = 26, Width = 26, X = new Scalar(.5f, -13) }, "$Grip." + Controls.Slider.GRIP_GROUP + "^$SliderY", "$Grip." + Controls.Slider.GRIP_GROUP + "^$ScrollBarY"));
            
        }
    }
    public static class StyleMeta
    {
        /// <summary>
        /// Keyed by rule name. The first entry with a given name stays, and later duplicates are
        /// dropped by _add.
        /// </summary>
        static Dictionary<string, StyleRuleMeta> _table = new Dictionary<string, StyleRuleMeta>();
        /// <summary>
        /// Formats one declaration as "name: value;", so ("Width", 5) gives "Width: 5;".
        /// </summary>
        public static string ToString(string name, object value)
        {
            return name + ": " + value.ToString() + ";";
        }
        static Dictionary<string, StyleRuleMeta> Table { get { return _table; } }

        public static void LoadFromCSVFile(string path)
        {
            LoadFromCSV(System.IO.File.ReadAllText(path));
        }
        public static void LoadDefault()
        {
            LoadFromCSV(DefaultStyleMeta.Meta);
        }
        public static void LoadFromCSV(string csvText)
        {
            ElencySolutions.CsvHelper.CsvFile f = new ElencySolutions.CsvHelper.CsvFile();
            f.Populate(true, csvText, true);
            StyleRuleMeta meta;
            List<StyleRuleMeta> out_metas = new List<StyleRuleMeta>();
            for (int i = 0; i < f.RecordCount; i++)
            {
                try
                {
                    string name = f[i, "Name"];
                    // Rows without a name are skipped.
                    if (String.IsNullOrEmpty(name))
                        continue;
                    string description = f[i, "Description"];
                    string typeName = f[i, "Type"];
                    string parent = f[i, "Parent"];
                    string children = f[i, "Children"];
                    string flagsCellValue = f[i, "Flags"];
                    string defaultCellValue = null;
                    // Default is read only when this record has a field at the Default column's
                    // position, so a row cut short before it keeps a null default.
                    if (f.Records[i].FieldCount > f.Headers.IndexOf("Default"))
                        defaultCellValue = f[i, "Default"];
                    string[] parsedParent;
                    string parentName = null;
                    string parentProperty = null;
                    // The Parent cell has the form Rule:Property, so "A:B" gives rule A and
                    // property B. A value without a colon leaves both null, and the rule has no
                    // parent.
                    if (!String.IsNullOrEmpty(parent))
                    {
                        parsedParent = parent.Split(':');
                        if (parsedParent.Length >= 2)
                        {
                            parentName = parsedParent[0];
                            parentProperty = parsedParent[1];
                        }
                    }
                    // Rows whose type name resolves to no known or loaded type are dropped.
                    Type type = GetType(typeName);
                    if (type == null)
                        continue;
                    // Children and Flags are space-separated lists. An empty cell gives null
                    // children, which the constructor turns into an empty array, or an empty flag
                    // array.
                    children = children.Trim();
                    string[] childNames = children.Split(' ');
                    if (childNames.Length == 1 && String.IsNullOrEmpty(childNames[0]))
                        childNames = null;
                    flagsCellValue = flagsCellValue.Trim();
                    string[] flags = flagsCellValue.Split(' ');
                    if (flags.Length == 1 && String.IsNullOrEmpty(flags[0]))
                        flags = new string[0];
                    meta = new StyleRuleMeta(name, description, type, parentName, parentProperty, childNames, flags);
                    // A default is set only when the type has a public static Parse(string);
                    // otherwise it stays null. A Parse that throws lands in the catch, and the
                    // whole row is lost.
                    if (!String.IsNullOrEmpty(defaultCellValue))
                    {
                        MethodInfo parse = type.GetMethod("Parse", BindingFlags.Static | BindingFlags.Public, null, new Type[] { typeof(string) }, null);
                        if (parse != null)
                            meta.DefaultValue = parse.Invoke(null, new object[] { defaultCellValue });
                    }
                    out_metas.Add(meta);
                }
                catch { }//whatever if it fails just skip
            }
            // Rows are added only after the loop. Ancestor sets are then rebuilt for the whole
            // table, including rules loaded by earlier calls.
            Add(out_metas.ToArray());
            PrecomputeStyleParents();
        }
        static void PrecomputeStyleParents()
        {
            foreach (var style in Table.Values)
            {
                // Clearing the flag first makes IsParent walk the parent chain instead of reading
                // the half-built set being filled here.
                style.AllParentsComputed = false; //style parent checking in progress!
                style.AllParentRules = new HashSet<string>();
                // Tests every table name against this rule, so the cost grows with the square of
                // the table size times the chain depth.
                foreach (var name in Table.Keys)
                    if (IsParent(style, name))
                        style.AllParentRules.Add(name);
                style.AllParentsComputed = true;
            }
        }
        /// <summary>
        /// Matches a non-generic type by its short Name only, without namespace. For a generic type
        /// it reads the text between the first '&lt;' and the last '&gt;', strips spaces, splits on
        /// commas and resolves each part through GetType. "Pair&lt;Scalar, float&gt;" becomes
        /// Pair&lt;Scalar, Single&gt;, and any part that fails to resolve makes the whole match
        /// fail.
        /// </summary>
        static Type CheckTypeName(string n, Type t)
        {
            if (t.IsGenericType)
            {
                int opening = n.IndexOf('<');
                if (opening > -1)
                {
                    int closing = n.LastIndexOf('>');
                    if (closing > -1)
                    {
                        string contained = n.Substring(opening + 1, closing - opening - 1);
                        contained = contained.Replace(" ", "");
                        string[] contained_names = contained.Split(',');
                        if (contained_names.Length > 0)
                        {
                            Type[] generic_args = new Type[contained_names.Length];
                            Type gt;
                            for (int j = 0; j < contained_names.Length; j++)
                                if ((gt = GetType(contained_names[j])) != null)
                                    generic_args[j] = gt;
                                else
                                    return null;
                            return t.MakeGenericType(generic_args);
                        }

                    }
                }
            }
            else if (n == t.Name)
                return t;
            return null;
        }
        /// <summary>
        /// Known types are tried first, so their short names win over any same-named type in other
        /// assemblies. Only then are all loaded assemblies scanned, and the first short-name match
        /// is returned.
        /// </summary>
        static Type GetType(string name)
        {
            Type t;
            //first, try known classes
            t = typeof(ScalarRectangle); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Scalar4); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Scalar2); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Scalar); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Bool2); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Text); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Border); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(BorderEdge); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Pair<>); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(OverflowMode); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(IColor); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(FontDescriptor); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Microsoft.Xna.Framework.Vector2); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Microsoft.Xna.Framework.Vector3); if ((t = CheckTypeName(name, t)) != null) return t;
            t = typeof(Microsoft.Xna.Framework.Vector4); if ((t = CheckTypeName(name, t)) != null) return t;

            t = typeof(float);
            // C# aliases like float are accepted alongside framework names such as Single, which
            // CheckTypeName matches through t.Name.
            if (name == "float" || (t = CheckTypeName(name, t)) != null)
                return t;
            t = typeof(int);
            if (name == "int" || (t = CheckTypeName(name, t)) != null)
                return t;
            t = typeof(bool);
            if (name == "bool" || name == "Boolean" || (t = CheckTypeName(name, t)) != null)
                return t;
            t = typeof(string);
            if (name == "String" || name == "string" || (t = CheckTypeName(name, t)) != null)
                return t;



            //Search everything
            foreach (var type in AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => a.GetTypes()))
                if ((t = CheckTypeName(name, type)) != null)
                    return t;

            return null;
        }
        /// <summary>
        /// Gives false for a name not in the table.
        /// </summary>
        public static bool IsParent(string name, string otherName)
        {
            StyleRuleMeta meta;
            if (Table.TryGetValue(name, out meta))
                return IsParent(meta, otherName);
            return false;
        }
        /// <summary>
        /// Uses the precomputed ancestor set when it is ready; otherwise it walks ParentRuleName
        /// links upward. With A's parent B and B's parent C, asking whether C is a parent of A
        /// moves from A to B and matches on B's ParentRuleName. The walk stops with false at a
        /// parent name missing from the table.
        /// </summary>
        public static bool IsParent(StyleRuleMeta meta, string otherName)
        {
            if (meta.AllParentsComputed)
            {
                return meta.AllParentRules.Contains(otherName);
            }
            else
                while (meta.DescribesParent)
                {
                    if (meta.ParentRuleName == otherName)
                        return true;
                    else if (Has(meta.ParentRuleName))
                        meta = meta.Parent;
                    else
                        return false;
                }
            return false;
        }
        /// <summary>
        /// True when otherName is in the table and name appears among its ancestors, so the
        /// arguments are tested in reverse order to IsParent.
        /// </summary>
        public static bool IsChild(string name, string otherName)
        {
            StyleRuleMeta possibleParent;
            return Table.TryGetValue(otherName, out possibleParent) && IsParent(possibleParent, name);
        }
        /// <summary>
        /// Returns null for an unknown name.
        /// </summary>
        public static StyleRuleMeta Get(string name)
        {
            StyleRuleMeta ret;
            Table.TryGetValue(name, out ret);
            return ret;
        }
        public static StyleRuleMeta GetParent(string name)
        {
            StyleRuleMeta getFrom;
            if (Table.TryGetValue(name, out getFrom))
                if (getFrom.DescribesParent)
                    return Get(getFrom.ParentRuleName);
            return null;
        }
        /// <summary>
        /// The array has one slot per listed child name, and names missing from the table leave
        /// null slots. Returns null when the rule is unknown or lists no children.
        /// </summary>
        public static StyleRuleMeta[] GetChildren(string name)
        {
            StyleRuleMeta getFrom;
            if (Table.TryGetValue(name, out getFrom))
            {
                if (getFrom.DescribesChildren)
                {
                    StyleRuleMeta[] children = new StyleRuleMeta[getFrom.ChildNames.Length];
                    for (int i = 0; i < getFrom.ChildNames.Length; i++)
                    {
                        StyleRuleMeta child;
                        if (Table.TryGetValue(getFrom.ChildNames[i], out child))
                            children[i] = child;
                    }
                    return children;
                }
            }
            return null;
        }
        static void _add(StyleRuleMeta newMeta)
        {
            if (newMeta != null && !String.IsNullOrEmpty(newMeta.Name) && !Table.ContainsKey(newMeta.Name))
                Table.Add(newMeta.Name, newMeta);
        }
        /// <summary>
        /// After adding, refreshes links on every entry, so rules added earlier can reach parents
        /// or children that arrived in this call.
        /// </summary>
        public static void Add(params StyleRuleMeta[] newMeta)
        {
            for(int i=0;i<newMeta.Length;i++)
                _add(newMeta[i]);
            UpdateReferences();
        }
        private static void UpdateReferences() //Make sure every property that has a parent or a child has their references
        {
            foreach (var v in Table.Values)
            {
                v.GetParentData();
                v.GetChildData();
            }
        }
        /// <summary>
        /// Null and empty names are never stored in the table, so they give false without a lookup.
        /// </summary>
        public static bool Has(string name)
        {
            return !String.IsNullOrEmpty(name) && Table.ContainsKey(name);
        }
    }
    /// <summary>
    /// Describes one style rule: its value type, parent link, child rules and flags. Parent and
    /// child links are cached and refreshed from StyleMeta's table.
    /// </summary>
    public class StyleRuleMeta
    {
        public string Name;
        public string Description;
        protected object _defaultVal;
        public object DefaultValue
        {
            get { return _defaultVal; }
            set { _defaultVal = value; }
        }

        protected StyleRuleMeta _parent;
        internal bool AllParentsComputed;
        internal HashSet<string> AllParentRules;
        /// <summary>
        /// A null cache triggers a table lookup on each read, so a rule with no parent queries the
        /// table every time.
        /// </summary>
        public StyleRuleMeta Parent
        {
            get
            {
                if (_parent == null)
                    return GetParentData();
                return _parent;
            }
            set
            {
                _parent = value;
            }
        }
        //inheritance
        public string ParentRuleName;
        /// <summary>
        /// Holds the second part of the CSV Parent cell, after the colon.
        /// </summary>
        public string ParentPropertyName;
        protected StyleRuleMeta[] _children;
        public StyleRuleMeta[] Children
        {
            get
            {
                if (_children == null)
                    return GetChildData();
                return _children;
            }
            set
            {
                _children = value;
            }
        }
        public string[] ChildNames;
        public bool DescribesParent { get { return !String.IsNullOrEmpty(ParentRuleName); } }
        public bool DescribesChildren { get { return ChildNames != null && ChildNames.Length > 0; } }

        public Type Type;
        public string[] Flags;
        /// <summary>
        /// Flags "X" and "Y" mark horizontal and vertical rules, and one rule may carry both.
        /// </summary>
        public bool IsHorizontal { get { return Flags != null && Flags.Contains("X"); } }
        public bool IsVertical { get { return Flags != null && Flags.Contains("Y"); } }
        public StyleRuleMeta GetParentData()
        {
            return _parent = StyleMeta.GetParent(Name);
        }
        public StyleRuleMeta[] GetChildData()
        {
            return _children = StyleMeta.GetChildren(Name);
        }

        public StyleRuleMeta() { }
        public StyleRuleMeta(string n, string desc, Type t, string parentName, string parentProperty, string[] childNames, string[] flags)
        {
            Name = n;
            Description = desc;
            ParentPropertyName = parentProperty;
            ParentRuleName = parentName;
            // ChildNames and Flags are never null when built through this constructor. The
            // parameterless one leaves them null, which the null checks in DescribesChildren and
            // the flag properties cover.
            ChildNames = childNames!=null ? childNames : new string[0];
            Type = t;
            Flags = flags!=null?flags:new string[0];
        }
        public override string ToString()
        {
            return String.Format("{0} {1}: {2}; Parent:{3}; Child:{4};", Type.Name, Name, Description, Parent, Children);
        }
    }
}
