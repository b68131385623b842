/*
 * Keeps loaded sprite fonts in a dictionary keyed by asset paths built from a format template, and
 * turns font requests into those keys. The name, size and style overloads, the descriptor overload
 * and both indexers all end in Get(string): FontDescriptor.Format substitutes the parts into
 * Format, and the resulting key is looked up. A key that is not present gives the asset manager's
 * default font instead. FontDescriptor names a font and can fetch its own SpriteFont through the
 * shared font manager on Xel.Assets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using XEL;
using XEL.GUI;

namespace XEL
{
    public class FontManager : Dictionary<string, SpriteFont>
    {
        public const string FormatName = "[name]";
        public const string FormatStyle = "[style]";
        public const string FormatSize = "[size]";

        /// <summary>
        /// With the default template, name "Arial", size 12 and FontStyle.Regular give the key
        /// "Arial/Regular/12". Style comes before size in the key.
        /// </summary>
        public string Format = FormatName + '/' + FormatStyle + '/' + FormatSize;

        public FontManager() { }

        public FontManager(string fileNameFormat, Dictionary<string, SpriteFont> loadedLibrary)
            : base(loadedLibrary)
        {
            Format = fileNameFormat;
        }
        public FontManager(Dictionary<string, SpriteFont> loadedLibrary)
            : base(loadedLibrary)
        {
        }

        /// <summary>
        /// Both indexers go through Get, so a missing font falls back to the default font. The
        /// inherited this[string] indexer is still the raw dictionary lookup and throws on a
        /// missing key.
        /// </summary>
        public SpriteFont this[FontDescriptor font]
        {
            get
            {
                return Get(font);
            }
        }
        public SpriteFont this[string name, int size, FontStyle style]
        {
            get
            {
                return Get(name, size, style);
            }
        }

        /// <summary>
        /// Gets a font (subject to style and size assets) from the font name. This method can fail. Returns defaults always.
        /// </summary>
        public SpriteFont Get(string name, int size, FontStyle style)
        {
            // A null name makes Format return an empty key. Get(string) then handles that key like
            // any other lookup.
            return Get(FontDescriptor.Format(Format, name, size, style));
        }
        /// <summary>
        /// Gets a font (subject to style and size assets) from the font name, size, and style. This method can fail.
        /// </summary>
        public SpriteFont Get(string formattedName)
        {
            // Checking ContainsKey first means a missing key gives DefaultFont rather than an
            // exception. DefaultFont is null under FakeGraphicsManager, so the result can be null.
            if (ContainsKey(formattedName))
                return this[formattedName];
            return Xel.Assets.DefaultFont;
        }
        public SpriteFont Get(string name, int size)
        {
            return Get(name, size, FontStyle.Regular);
        }
        /// <summary>
        /// Gets a font (subject to style and size assets) from the font name. This method can fail.
        /// </summary>
        public SpriteFont Get(FontDescriptor which)
        {
            return Get(which.Format(this.Format));
        }
    }

    public struct FontDescriptor
    {
        public string Name;
        public FontStyle Style;
        public int Size;

        public SpriteFont GetSpriteFont()
        {
            // Goes through the FontManager descriptor indexer, so an unknown descriptor yields the
            // default font.
            return Xel.Assets.Fonts[this];
        }

        /// <summary>
        /// With the default template this descriptor resolves to "defaultFont/Regular/-1".
        /// </summary>
        public static readonly FontDescriptor Default = new FontDescriptor("defaultFont", -1, FontStyle.Regular);

        public FontDescriptor(string name, int size, FontStyle style)
        {
            Name = name;
            Size = size;
            Style = style;
        }
        public string Format(string assetFormat)
        {
            return Format(assetFormat, Name, Size, Style);
        }
        public static string Format(string assetFormat, string name, int size, FontStyle style)
        {
            if (name == null)
                return string.Empty;

            // Each token is replaced wherever it occurs. A token the template leaves out is simply
            // absent from the key; for example, the template "[name]" ignores size and style.
            assetFormat = assetFormat.Replace(FontManager.FormatName, name);
            assetFormat = assetFormat.Replace(FontManager.FormatSize, size.ToString());
            assetFormat = assetFormat.Replace(FontManager.FormatStyle, style.ToString());

            return assetFormat;
        }
        /// <summary>
        /// This overload ignores assetFormat. It returns the name, or an empty string when the name
        /// is null.
        /// </summary>
        public static string Format(string assetFormat, string name)
        {
            if (name != null)
                return name;
            else
                return string.Empty;
        }
        /// <summary>
        /// For example, "Arial 12pt Regular".
        /// </summary>
        public override string ToString()
        {
            return String.Format("{0} {1}pt {2}", Name, Size, Style);
        }
    }
}
