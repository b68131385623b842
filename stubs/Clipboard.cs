// Stand-in for the Windows Forms clipboard (System.Windows.Forms.Clipboard), which cannot be
// loaded beside MonoGame on .NET here. It holds only the members that XEL.Input.Clipboard calls
// and hands the work on to the NuGet package TextCopy (on Linux: xsel and an X display).
namespace System.Windows.Forms
{
    public enum TextDataFormat
    {
        Text
    }

    public static class Clipboard
    {
        public static string GetText(TextDataFormat format)
        {
            return TextCopy.ClipboardService.GetText() ?? "";
        }

        public static void SetText(string text, TextDataFormat format)
        {
            TextCopy.ClipboardService.SetText(text);
        }
    }
}
