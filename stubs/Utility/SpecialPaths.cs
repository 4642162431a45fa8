// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;
using System.Text.RegularExpressions;

namespace Galvilix.Utility
{
	public static class SpecialPaths
	{
		// "%MyPictures%\Holidays" -> "<real pictures folder>\Holidays". Tokens that name no Environment.SpecialFolder
		// (or one without a folder here) are left as they are.
		public static string GetSpecialPath(string path)
		{
			if (string.IsNullOrEmpty(path)) return path;
			return Regex.Replace(path, "%([A-Za-z]+)%", delegate(Match m)
			{
				Environment.SpecialFolder folder;
				if (!Enum.TryParse(m.Groups[1].Value, true, out folder))
					return m.Value;
				string real = Environment.GetFolderPath(folder);
				return string.IsNullOrEmpty(real) ? m.Value : real;
			});
		}
	}
}
