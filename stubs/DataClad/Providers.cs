// Stand-in for the maker's Galvilix.DataClad engine library (not available here), written from the program's calls.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using Galvilix.DataClad.DataAccess;
using Galvilix.Utility;
using Microsoft.Samples.DPAPI;
using XMLSettings;

namespace Galvilix.DataClad.Providers
{
	public enum RuleTask { Add, AddOrModify, Modify }

	public interface IProvider
	{
		Stream GetImageStream();
		Stream GetGrayImageStream();
		IDictionary GetConfig();
		void ChangePassword(string oldPassword, string newPassword);
	}

	public interface IBackupProvider : IProvider
	{
		void MarkPurgeable(FileInstance instance);
		void Cleanup();
		string StoredPath(string sourcePath);
	}

	[Serializable]
	public class NotifyDestinationStatusEventArgs : EventArgs
	{
		public enum State { NotAvailable, Available }

		readonly State mStatus;
		public NotifyDestinationStatusEventArgs(State status) { mStatus = status; }
		public State Status { get { return mStatus; } }
	}

	// The engine's threads use plan files one at a time: Mono refuses to write a file that another thread reads.
	internal static class PlanFile
	{
		static readonly object sLock = new object();
		internal static string Get(string path, string section, string key, string fallback) { lock (sLock) return new Settings("", path).GetSettingStr(section, key, fallback); }
		internal static void Set(string path, string section, string key, string value) { lock (sLock) new Settings("", path).SaveSettingStr(section, key, value); }
	}

	// The engine's provider for a plan: copies kept in the folder ProviderSettings/dest, laid out like the sources
	// (C:\a\b.txt is stored as <dest>/C/a/b.txt, /home/a.txt as <dest>/home/a.txt).
	public class FolderBackupProvider : MarshalByRefObject, IBackupProvider
	{
		static readonly string[] sConfigKeys = { "dest", "secure", "user", "mib" };
		readonly string mSettingsPath;
		readonly Guid mId;

		public FolderBackupProvider(string settingsPath, Guid id)
		{
			mSettingsPath = settingsPath;
			mId = id;
		}

		public override object InitializeLifetimeService() { return null; }

		public string Destination
		{
			get
			{
				string dest = PlanFile.Get(mSettingsPath, "ProviderSettings", "dest", "");
				return dest.Length == 0 ? "" : Path.GetFullPath(Path.Combine(ConfigManager.Instance.InstallDir, dest.Replace('\\', '/')));
			}
		}

		public string StoredPath(string sourcePath)
		{
			string relative = sourcePath.Replace('\\', '/').Replace(":", "").TrimStart('/');
			return Path.Combine(Destination, relative);
		}

		public IDictionary GetConfig()
		{
			Hashtable config = new Hashtable();
			foreach (string key in sConfigKeys)
			{
				string value = PlanFile.Get(mSettingsPath, "ProviderSettings", key, null);
				if (value != null)
					config[key] = value;
			}
			return config;
		}

		public Stream GetImageStream() { return DrawImage(false); }
		public Stream GetGrayImageStream() { return DrawImage(true); }

		// A drive with a lamp: green while the destination is there (gray image: destination away).
		static Stream DrawImage(bool gray)
		{
			using (Bitmap bitmap = new Bitmap(32, 32))
			{
				using (Graphics g = Graphics.FromImage(bitmap))
				{
					g.Clear(Color.Transparent);
					g.FillRectangle(new SolidBrush(gray ? Color.Silver : Color.SteelBlue), 2, 9, 28, 14);
					g.DrawRectangle(new Pen(gray ? Color.Gray : Color.Navy), 2, 9, 27, 13);
					g.FillEllipse(new SolidBrush(gray ? Color.DarkGray : Color.LimeGreen), 23, 17, 4, 4);
				}
				MemoryStream stream = new MemoryStream();
				bitmap.Save(stream, ImageFormat.Png);
				stream.Position = 0;
				return stream;
			}
		}

		// Checks the old password against the one kept (DPAPI-protected) in the plan and keeps the new one there.
		public void ChangePassword(string oldPassword, string newPassword)
		{
			string stored = PlanFile.Get(mSettingsPath, "ProviderSettings", "encryption_password", "");
			string current = "";
			if (stored.Length > 0)
			{
				try
				{
					byte[] data = ProtectedData.Unprotect(Convert.FromBase64String(stored), Encoding.UTF8.GetBytes("Galvilix.BMU.Configuration"), DataProtectionScope.LocalMachine);
					current = Encoding.UTF8.GetString(data);
				}
				catch (Exception e)
				{
					throw new PasswordException("The plan's password cannot be read: " + e.Message);
				}
			}
			if (current != (oldPassword ?? ""))
				throw new PasswordException("The old password is not correct.");
			if (String.IsNullOrEmpty(newPassword))
				throw new PasswordException("The new password is empty.");
			PlanFile.Set(mSettingsPath, "ProviderSettings", "encryption_password", DataProtection.ProtectData(newPassword, "Galvilix.BMU.Configuration", 5));
		}

		internal SqlManifest Manifest
		{
			get { return new SqlManifest(Path.Combine(ConfigManager.Instance.InstanceDir, mId.ToString().ToUpperInvariant(), "manifest.db3")); }
		}

		public void MarkPurgeable(FileInstance instance)
		{
			Manifest.MarkPurgeable(instance.Name);
		}

		// Deletes from the destination the stored copies of the files marked purgeable.
		public void Cleanup()
		{
			SqlManifest manifest = Manifest;
			foreach (string[] file in manifest.Purgeable())
				try
				{
					File.Delete(file[1]);
					manifest.Purged(file[0]);
					DBG.INFO("Purged " + file[1]);
				}
				catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
				{
					DBG.ERROR("Could not purge " + file[1] + ": " + e.Message);
				}
		}
	}
}
