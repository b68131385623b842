/*
 * Lists the three font styles: regular, bold and italic.
 */
namespace XEL
{
    public enum FontStyle
    {
        Regular,
        Bold,
        Italic,
    }
}
