// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;
using System.Configuration;
using System.Net;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Xml;

namespace Galvilix.Utility
{
	public class UpdateVersionItem
	{
		public string URL { get; set; }
	}

	// Update server stand-in: reads <update version="…" url="…"/> from the address in the setting UpdateInfo.Url
	// (a URL, or a path in the install folder) and compares that version with the version of the program that asks.
	public class UpdateManager
	{
		readonly Version mProgramVersion;
		UpdateVersionItem mUpdateVersion;

		[MethodImpl(MethodImplOptions.NoInlining)]
		public UpdateManager()
		{
			mProgramVersion = Assembly.GetCallingAssembly().GetName().Version;
		}

		public UpdateVersionItem UpdateVersion { get { return mUpdateVersion; } }

		public bool HasUpdates()
		{
			string address = ConfigurationManager.AppSettings["UpdateInfo.Url"];
			Uri uri;
			if (!Uri.TryCreate(address, UriKind.Absolute, out uri))
				uri = new Uri(ConfigManager.Instance.PathToConfig(address));
			XmlDocument info = new XmlDocument();
			using (WebClient client = new WebClient())
				info.LoadXml(client.DownloadString(uri));
			mUpdateVersion = new UpdateVersionItem();
			mUpdateVersion.URL = info.DocumentElement.GetAttribute("url");
			Version version = new Version(info.DocumentElement.GetAttribute("version"));
			DBG.INFO("Update information from " + uri + ": version " + version + " at " + mUpdateVersion.URL + ", program version " + mProgramVersion);
			return version > mProgramVersion;
		}
	}

	public class eSellerateException : Exception
	{
		public eSellerateException(string message) : base(message) { }
	}

	/// <summary>Licence server stand-in: no serial number is ever valid here, and a purchase never completes.</summary>
	public static class eSellerateHelper
	{
		public static bool ValidateSerialNumber(string serial, string name, string company, string pubKey)
		{
			DBG.INFO("Serial number refused: the licence server can't be reached");
			return false;
		}

		public static string Purchase(string publisherId, string eSellerId, string previewId, string errorUrl, string openingTitle, string openingText, string trackingId, string affiliateId, string couponId, string activationId)
		{
			DBG.INFO("Purchase not completed: the billing service can't be reached");
			return String.Empty;
		}
	}

	/// <summary>Billing stand-in: sends the buyer to the purchase page named in the product's settings, if any; never paid.</summary>
	public class PurchaseManager
	{
		readonly string mSettingsFile, mSection, mUrlKey;

		public PurchaseManager(string product, string settingsFile, string section, string urlKey, string productTypeKey, string oemKey, string regionKey)
		{
			mSettingsFile = settingsFile;
			mSection = section;
			mUrlKey = urlKey;
		}

		public bool DoRedirectPurchase()
		{
			string url = new XMLSettings.Settings("", ConfigManager.Instance.PathToConfig(mSettingsFile)).GetSettingStr(mSection, mUrlKey, String.Empty);
			if (url.Length > 0)
				InternetBrowser.LaunchBrowser(url);
			return false;
		}
	}
}
