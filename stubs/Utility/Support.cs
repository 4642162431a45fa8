// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;
using System.Collections;
using System.Configuration;
using System.IO;
using System.Text;
using ICSharpCode.SharpZipLib.BZip2;

namespace Galvilix.Utility
{
	public class DriveInfo
	{
		public enum DeviceType { Unknown, Removable, Local, Network, CDRom, Ram }

		readonly System.IO.DriveInfo mDrive;

		// A drive letter has no meaning on Linux: like MONO_IOMAP=drive, the letter is dropped and the path starts at /.
		public DriveInfo(string rootPath)
		{
			if (Path.DirectorySeparatorChar == '/' && rootPath.Length >= 2 && rootPath[1] == ':')
				rootPath = "/" + rootPath.Substring(2).Replace('\\', '/').TrimStart('/');
			mDrive = new System.IO.DriveInfo(rootPath);
		}

		public string Name { get { return mDrive.Name; } }

		public DeviceType DriveType
		{
			get
			{
				switch (mDrive.DriveType)
				{
					case System.IO.DriveType.Removable: return DeviceType.Removable;
					case System.IO.DriveType.Fixed: return DeviceType.Local;
					case System.IO.DriveType.Network: return DeviceType.Network;
					case System.IO.DriveType.CDRom: return DeviceType.CDRom;
					case System.IO.DriveType.Ram: return DeviceType.Ram;
					default: return DeviceType.Unknown;
				}
			}
		}
	}

	public static class OLUtility
	{
		/// <summary>An iPod keeps its library in the folder iPod_Control at the drive's root.</summary>
		public static bool IsIPod(string driveName)
		{
			return Directory.Exists(Path.Combine(driveName, "iPod_Control"));
		}
	}

	public static class RssFileMaker
	{
		/// <summary>Writes an empty RSS feed into the data folder when there is none yet.</summary>
		public static void CreateRssDummmyFile()
		{
			string path = ConfigManager.Instance.AppDataPath("Gartelix.rss");
			if (!File.Exists(path))
				File.WriteAllText(path, "<?xml version=\"1.0\"?><rss version=\"2.0\"><channel><title>Gartelix</title><link>file://" + path + "</link><description /></channel></rss>");
		}
	}

	public static class CheapHelp
	{
		public static string GetHelpFileName() { return "help.html"; }

		public static void ShowHelp(string path) { InternetBrowser.LaunchBrowser(path); }

		public static void ShowHelp(string path, string topic) { InternetBrowser.LaunchBrowser(new Uri(path).AbsoluteUri + "#" + topic); }
	}

	public static class Kompressor
	{
		/// <summary>Compresses a file with BZip2 into a new temporary file and returns its name.</summary>
		public static string CompressFile(string path)
		{
			string target = Path.GetTempFileName();
			using (Stream input = File.OpenRead(path))
			using (Stream output = File.Create(target))
				BZip2.Compress(input, output, true, 9);
			return target;
		}
	}

	/// <summary>A report of text parts; Submit delivers it to the folder named in the setting ErrorReport.Outbox (relative to the install folder), as the vendor's report server would receive it.</summary>
	public class ErrorReport
	{
		readonly StringBuilder mText = new StringBuilder();

		public void AddInfo(string title, string text)
		{
			mText.AppendFormat("===== {0} =====\r\n{1}\r\n", title, text);
		}

		public void Submit()
		{
			string outbox = ConfigManager.Instance.PathToConfig(ConfigurationManager.AppSettings["ErrorReport.Outbox"]);
			Directory.CreateDirectory(outbox);
			File.WriteAllText(Path.Combine(outbox, "report-" + DateTime.Now.Ticks + ".txt"), ToString());
		}

		public override string ToString() { return mText.ToString(); }
	}
}
