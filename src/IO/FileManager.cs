/*
 * Declares an empty class: it has no fields, and its constructor does nothing.
 */
using XEL.GUI.Controls;

namespace XEL.IO
{
	public class FileManager
	{
		public FileManager()
		{
			
		}
	}
}
