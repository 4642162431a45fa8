/*
 * Shows the plan wizard as a modal dialog and turns what it collects into stored data.
 * ConfigWizard opens ConfigWizardForm, whose Finish handler edits the rules and fills the args
 * table. ConfigLogic.CreateInstance then writes those args into a new instance file named by a
 * fresh id. DeleteRules removes the rules whose ProviderID parses to the given plan id.
 */
using System;
using System.Collections;
using System.IO;
using System.Windows.Forms;
using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.Utility;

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

	// The wizards change the rules and args handed in only when the user finishes them. The onCreated handler is
	// not called here: the shell calls it itself once it has created the plan's file and saved its rules.
	public static class ConfigWizard
	{
		/// <summary>
		/// Provider names that Finish writes to provider_name for new plans: photo plans get
		/// PhotoProvider, all others LocalDiskProvider.
		/// </summary>
		public const string LocalDiskProvider = "Galvilix.LocalDisk";
		public const string PhotoProvider = "Galvilix.Shutterfly";

		public static bool RunConfigWizard(ProcessingRules rules, Hashtable args, bool firstTime, bool showAllApps, ConfigWizardProviderCreatedEventHandler onCreated)
		{
			return Run(rules, args, false);
		}

		public static bool RunConfigPhotoWizard(ProcessingRules rules, Hashtable args, ConfigWizardProviderCreatedEventHandler onCreated)
		{
			return Run(rules, args, true);
		}

		/// <summary>
		/// Returns true only when the form closes with DialogResult.OK, which Finish sets after its
		/// check passes; the using block disposes the form on every path.
		/// </summary>
		private static bool Run(ProcessingRules rules, Hashtable args, bool photos)
		{
			using (ConfigWizardForm form = new ConfigWizardForm(rules, args, photos))
				return form.ShowDialog() == DialogResult.OK;
		}
	}

	public static class ConfigLogic
	{
		/// <summary>
		/// Each row maps a section and key of the instance file (first two columns) to the args key
		/// the wizard fills (third column).
		/// </summary>
		private static readonly string[,] sInstanceEntries = {
			{ "Instance", "Name", "provider_name" },
			{ "Instance", "User Name", "provider_instance_name" },
			{ "Instance", "DefaultRule", "default_rule_id" },
			{ "ProviderSettings", "dest", "dest" },
			{ "ProviderSettings", "secure", "secure" } };

		// Writes instances/<new id>.xml from what the wizard put in args.
		public static string CreateInstance(Hashtable args)
		{
			// The upper-case GUID string becomes both the file name and the Instance/ID entry.
			string id = Guid.NewGuid().ToString().ToUpper();
			Directory.CreateDirectory(ConfigManager.Instance.InstanceDir);
			XMLSettings.Settings settings = new XMLSettings.Settings("", Path.Combine(ConfigManager.Instance.InstanceDir, id + ".xml"));
			settings.SaveSettingStr("Instance", "ID", id);
			// Args keys that are absent or hold null are skipped, so no entry is written for them;
			// other values are stored through ToString.
			for (int i = 0; i < sInstanceEntries.GetLength(0); i++)
				if (args[sInstanceEntries[i, 2]] != null)
					settings.SaveSettingStr(sInstanceEntries[i, 0], sInstanceEntries[i, 1], args[sInstanceEntries[i, 2]].ToString());
			return id;
		}

		public static void DeleteRules(ProcessingRules rules, string providerInstanceId)
		{
			// new Guid throws on a string that is not a GUID, before any rule is touched.
			Guid id = new Guid(providerInstanceId);
			Guid owner;
			// Rules whose ProviderID does not parse as a GUID are left alone; comparing Guid
			// values makes letter case and brace style of the stored id irrelevant.
			foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
				if (Guid.TryParse(rule.ProviderID, out owner) && owner == id)
					rule.Delete();
			ProcessingRulesHelper.ClearFilteredRuleCache();
		}
	}
}
