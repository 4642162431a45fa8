// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;

namespace Galvilix.Utility
{
	public class UpdateVersionItem
	{
		public string URL { get; set; }
	}

	public class UpdateManager
	{
		public UpdateVersionItem UpdateVersion { get { throw new NotImplementedException("issue 5"); } }
		public bool HasUpdates() { throw new NotImplementedException("issue 5"); }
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
