/*
 * Loads the default style rule table and reads its private static _table by reflection to count
 * 117 rules. It then checks that a padding set as a whole reads back through its padding-top part,
 * the first value, 3.
 */
using System.Collections;
using System.Reflection;
using XEL.GUI;
using Xunit;

namespace XEL.Tests
{
    public class StyleMetaTests
    {
        [Fact]
        public void DefaultRuleTableLoadsThroughCsvAndLinksParents()
        {
            StyleMeta.LoadDefault();
            var table = (IDictionary)typeof(StyleMeta).GetField("_table", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
            Assert.Equal(117, table.Count);
            Assert.True(StyleMeta.IsParent("padding-top", "padding"));

            var style = new Style();
            style.Set("padding", new Scalar4(3, 4, 5, 6));
            Assert.Equal((Scalar)3, style.GetAs<Scalar>("padding-top"));
        }
    }
}
