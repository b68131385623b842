/*
 * Reads and writes plain text on the system clipboard through the Windows Forms clipboard class.
 */
namespace XEL.Input {
	public static class Clipboard {
		public static string Get() {
			return System.Windows.Forms.Clipboard.GetText( System.Windows.Forms.TextDataFormat.Text);
		}
		public static void Set(string selected) {
			System.Windows.Forms.Clipboard.SetText(selected, System.Windows.Forms.TextDataFormat.Text);
		}
	}
}
