// Stand-in for the maker's Galvilix.Interop shell icon reader (SHGetFileInfo, not available under Mono).
using System.Drawing;
using System.IO;

namespace Galvilix.Interop
{
	public static class ExtractIcon
	{
		public enum IconSize { Large, Small }

		// The icon associated with the file where the system has one, else the plain default icon (no link overlay).
		public static Icon GetFileIcon(string name, IconSize size, bool linkOverlay)
		{
			Icon icon = File.Exists(name) ? Icon.ExtractAssociatedIcon(name) : SystemIcons.WinLogo;
			return new Icon(icon, size == IconSize.Large ? 32 : 16, size == IconSize.Large ? 32 : 16);
		}
	}
}
