using System;
using System.Collections;
using Galvilix.DataClad.DataAccess;

namespace Galvilix.BMU.Configuration
{
	public delegate void ConfigWizardProviderCreatedEventHandler(object sender, ProviderCreatedEventArgs e);

	public class ProviderCreatedEventArgs : EventArgs
	{
		private string mProviderInstanceID;

		public ProviderCreatedEventArgs(string providerInstanceId)
		{
			mProviderInstanceID = providerInstanceId;
		}

		public string ProviderInstanceID
		{
			get { return mProviderInstanceID; }
		}
	}

	public static class ConfigWizard
	{
		public static bool RunConfigWizard(ProcessingRules rules, Hashtable args, bool firstTime, bool showAllApps, ConfigWizardProviderCreatedEventHandler onCreated)
		{
			throw new NotImplementedException("issue 4");
		}

		public static bool RunConfigPhotoWizard(ProcessingRules rules, Hashtable args, ConfigWizardProviderCreatedEventHandler onCreated)
		{
			throw new NotImplementedException("issue 4");
		}
	}

	public static class ConfigLogic
	{
		public static string CreateInstance(Hashtable args)
		{
			throw new NotImplementedException("issue 4");
		}

		public static void DeleteRules(ProcessingRules rules, string providerInstanceId)
		{
			throw new NotImplementedException("issue 4");
		}
	}
}
