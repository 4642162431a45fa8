// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;
using System.Configuration;
using System.IO;
using Microsoft.Win32;

namespace Galvilix.Utility
{
	/// <summary>Where the program's files are: the install folder (the exe's folder) and the per-user data folder.</summary>
	public class ConfigManager
	{
		static readonly ConfigManager sInstance = new ConfigManager();
		public static ConfigManager Instance { get { return sInstance; } }

		public string InstallDir
		{
			get { return AppDomain.CurrentDomain.BaseDirectory; }
		}

		public string InstanceDir
		{
			get { return PathToConfig("instances"); }
		}

		public string PathToConfig(string relativePath)
		{
			return Path.Combine(InstallDir, relativePath.Replace('\\', '/'));
		}

		public string AppDataPath(string fileName)
		{
			string dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Galvilix/Gartelix");
			Directory.CreateDirectory(dir);
			return Path.Combine(dir, fileName.Replace('\\', '/'));
		}

		public string ProductKey
		{
			get { return GetKey("ProductKey"); }
			set { SetKey("ProductKey", value); }
		}

		public string UpgradeKey
		{
			get { return GetKey("UpgradeKey"); }
			set { SetKey("UpgradeKey", value); }
		}

		static string GetKey(string name)
		{
			using (RegistryKey key = Registry.LocalMachine.OpenSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
				return key == null ? String.Empty : (string)key.GetValue(name, String.Empty);
		}

		static void SetKey(string name, string value)
		{
			using (RegistryKey key = Registry.LocalMachine.CreateSubKey(ConfigurationManager.AppSettings["Gartelix.RegistryBase"]))
				key.SetValue(name, value);
		}
	}
}
