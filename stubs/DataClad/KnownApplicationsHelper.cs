// Stand-in for the maker's Galvilix.DataClad application catalog (not available here), written from the program's calls.
using System.Collections;

namespace Galvilix.DataClad
{
	public class KnownApplicationsHelper
	{
		static readonly KnownApplicationsHelper sInstance = new KnownApplicationsHelper();
		public static KnownApplicationsHelper Instance { get { return sInstance; } }

		// The file masks of pictures, upper case.
		public ArrayList ImageFileExtensions
		{
			get { return new ArrayList(new string[] { "*.JPG", "*.JPEG", "*.PNG", "*.GIF", "*.BMP", "*.TIF", "*.TIFF" }); }
		}
	}
}
