/*
 * Builds the whole wizard in code as one page and keeps every edit in the controls until Finish.
 * The constructor fills the controls from the args table, makes name and destination read-only
 * when the task is Modify, and lists each Include rule as a checkable Item. Add Folder appends
 * Items that have no rule yet. mFinish_Click walks the list in order, enables or disables existing
 * rules, creates rules for newly checked folders and writes the results back into args.
 * ConfigProviderForm reuses Put, Browse and Strings.
 */
using System;
using System.Collections;
using System.Configuration;
using System.Drawing;
using System.IO;
using System.Resources;
using System.Windows.Forms;
using Galvilix.DataClad;
using Galvilix.DataClad.DataAccess;
using Galvilix.DataClad.Providers;
using Galvilix.DataClad.Utility;
using Galvilix.Utility;

namespace Galvilix.BMU.Configuration
{
	// The wizard's page: the plan's name and destination folder (new plans only), the folders to back up (the
	// Include rules handed in, plus folders the user adds), Finish and Cancel. Rules and args change only on Finish.
	internal class ConfigWizardForm : Form
	{
		/// <summary>
		/// Shared with ConfigProviderForm, which reads all its texts through this field.
		/// </summary>
		internal static readonly ResourceManager Strings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", typeof(ConfigWizardForm).Assembly);
		private readonly ProcessingRules mRules;
		private readonly Hashtable mArgs;
		private readonly bool mModify;
		private readonly bool mPhotos;
		private readonly TextBox mName;
		private readonly TextBox mDest;
		private readonly TextBox mFolder;
		private readonly CheckedListBox mList;

		/// <summary>
		/// One list entry: either an existing rule (Rule set, Folder null) or a folder the user
		/// added (Rule null, Folder set).
		/// </summary>
		private sealed class Item
		{
			private ProcessingRules.ProcessingRuleRow mRule;
			private string mFolder;

			public Item(ProcessingRules.ProcessingRuleRow rule, string folder)
			{
				mRule = rule;
				mFolder = folder;
			}

			public ProcessingRules.ProcessingRuleRow Rule
			{
				get { return mRule; }
			}

			public string Folder
			{
				get { return mFolder; }
			}

			public override string ToString()
			{
				// A rule shows its description followed by its paths joined with commas and passed
				// through SpecialPaths.GetSpecialPath; an added folder shows only its full path.
				return mRule == null ? mFolder : mRule.Description + " (" + SpecialPaths.GetSpecialPath(String.Join(", ", ProcessingRulesHelper.GetPathsForRule(mRule))) + ")";
			}
		}

		public ConfigWizardForm(ProcessingRules rules, Hashtable args, bool photos)
		{
			mRules = rules;
			mArgs = args;
			mPhotos = photos;
			// The type test guards the unboxing cast, so a missing or non-RuleTask "task" entry
			// means a new plan instead of throwing.
			mModify = args["task"] is RuleTask && (RuleTask)args["task"] == RuleTask.Modify;
			// Modify takes precedence over photos, e.g. a photo plan being modified gets the
			// ChangeSelectedFiles title.
			Text = Strings.GetString(mModify ? "ChangeSelectedFiles.Text" : photos ? "SharePhotos.Text" : "CreateBackup.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(460, 372);
			Put(this, new Label(), null, 12, 12, 436, "BackupName.Text");
			mName = Put(this, new TextBox(), "mName", 12, 30, 436, null);
			Put(this, new Label(), null, 12, 60, 436, "BackupToFolder.Text");
			mDest = Put(this, new TextBox(), "mDest", 12, 78, 350, null);
			Button browse = Put(this, new Button(), null, 368, 77, 80, "Browse.Text");
			browse.Click += new EventHandler(mBrowseDest_Click);
			Put(this, new Label(), null, 12, 108, 436, "BackupTheseFolders.Text");
			mList = Put(this, new CheckedListBox(), "mList", 12, 126, 436, null);
			mList.Height = 150;
			mList.CheckOnClick = true;
			mFolder = Put(this, new TextBox(), "mFolder", 12, 286, 264, null);
			Put(this, new Button(), null, 282, 285, 80, "Browse.Text").Click += new EventHandler(mBrowseFolder_Click);
			Put(this, new Button(), "mAdd", 368, 285, 80, "AddFolder.Text").Click += new EventHandler(mAdd_Click);
			// Stays empty unless a modified plan's space info is present and known.
			Label space = Put(this, new Label(), null, 12, 316, 436, null);
			AcceptButton = Put(this, new Button(), "mFinish", 282, 338, 80, "Finish.Text");
			((Button)AcceptButton).Click += new EventHandler(mFinish_Click);
			CancelButton = Put(this, new Button(), "mCancel", 368, 338, 80, "Cancel.Text");
			((Button)CancelButton).DialogResult = DialogResult.Cancel;

			// Modify requires args to hold the plan's name under provider_instance_name and its
			// settings under provider_instance_settings; the casts below throw on anything else.
			if (mModify)
			{
				mName.Text = (string)args["provider_instance_name"];
				mDest.Text = ((XMLSettings.Settings)args["provider_instance_settings"]).GetSettingStr("ProviderSettings", "dest", "");
				mName.ReadOnly = true;
				mDest.ReadOnly = true;
				browse.Enabled = false;
				SpaceInfo info = args["space_info"] as SpaceInfo;
				// The free bytes are formatted by Formatter.BytesToKBMBGB and inserted into the
				// Free resource pattern.
				if (info != null && info.IsKnown)
					space.Text = String.Format(Strings.GetString("Free.Text"), Formatter.BytesToKBMBGB(info.FreeSpace));
			}
			else
			{
				if (photos)
					mName.Text = Strings.GetString("SharedPhotos.Text");
				// A drive letter passed as a char becomes a root path, e.g. 'E' gives E:\.
				if (args["configure_drive"] is char)
					mDest.Text = (char)args["configure_drive"] + ":\\";
			}
			// New photo plans start with the pictures folder only; other plans with the rules' own choice.
			foreach (ProcessingRules.ProcessingRuleRow rule in rules.ProcessingRule)
				if (String.Equals(rule.Action, "Include", StringComparison.OrdinalIgnoreCase))
					mList.Items.Add(new Item(rule, null), photos && !mModify ? IsPicturesRule(rule) : rule.Enabled);
		}

		/// <summary>
		/// True when any path of the rule contains the %MyPictures% token, compared without regard
		/// to letter case.
		/// </summary>
		private static bool IsPicturesRule(ProcessingRules.ProcessingRuleRow rule)
		{
			foreach (string path in ProcessingRulesHelper.GetPathsForRule(rule))
				if (path.IndexOf("%MyPictures%", StringComparison.OrdinalIgnoreCase) >= 0)
					return true;
			return false;
		}

		/// <summary>
		/// Both forms place every control through this: buttons get a fixed height of 26, other
		/// controls keep their default height, and a null name or text key leaves that property
		/// unset. It returns the same control typed as T, so callers can keep it in a field or
		/// attach a handler in the same expression.
		/// </summary>
		internal static T Put<T>(Control parent, T control, string name, int x, int y, int width, string textKey) where T : Control
		{
			if (name != null)
				control.Name = name;
			control.SetBounds(x, y, width, control is Button ? 26 : control.Height);
			if (textKey != null)
				control.Text = Strings.GetString(textKey);
			parent.Controls.Add(control);
			return control;
		}

		/// <summary>
		/// The folder dialog opens at the box's current text and writes back only on OK, so Cancel
		/// leaves the box unchanged.
		/// </summary>
		internal static void Browse(TextBox box)
		{
			using (FolderBrowserDialog dialog = new FolderBrowserDialog())
			{
				dialog.SelectedPath = box.Text;
				if (dialog.ShowDialog(box.FindForm()) == DialogResult.OK)
					box.Text = dialog.SelectedPath;
			}
		}

		private static string FolderName(string path)
		{
			// Trailing slashes are trimmed first, so C:\Data\ gives Data; a drive root C:\ trims
			// to C:, whose file name is empty, so the untrimmed path is returned.
			string name = Path.GetFileName(path.TrimEnd('/', '\\'));
			return name.Length > 0 ? name : path;
		}

		private void mBrowseDest_Click(object sender, EventArgs e)
		{
			Browse(mDest);
		}

		private void mBrowseFolder_Click(object sender, EventArgs e)
		{
			Browse(mFolder);
		}

		private void mAdd_Click(object sender, EventArgs e)
		{
			// The typed text is trimmed and passed through SpecialPaths.GetSpecialPath before the
			// empty and existence checks.
			string folder = SpecialPaths.GetSpecialPath(mFolder.Text.Trim());
			if (folder.Length == 0)
				MessageBox.Show(this, Strings.GetString("EmptyPath.Text"));
			else if (!Directory.Exists(folder))
				MessageBox.Show(this, Strings.GetString("CouldNotAddPath.Text"));
			else
			{
				// Added folders are stored as full paths and start checked; adding the same folder
				// again adds a second entry.
				mList.SetItemChecked(mList.Items.Add(new Item(null, Path.GetFullPath(folder))), true);
				mFolder.Text = "";
			}
		}

		/// <summary>
		/// The destination is required even when modifying, where it is read-only and filled from
		/// the stored settings.
		/// </summary>
		private void mFinish_Click(object sender, EventArgs e)
		{
			string dest = mDest.Text.Trim();
			if (dest.Length == 0)
			{
				MessageBox.Show(this, Strings.GetString("EmptyPath.Text"));
				return;
			}
			// A new plan has no id yet, so its new rules get Guid.Empty as provider; a modified
			// plan uses its id from args, which must be a GUID string.
			Guid providerId = mModify ? new Guid((string)mArgs["provider_instance_id"]) : Guid.Empty;
			string firstRule = null;
			for (int i = 0; i < mList.Items.Count; i++)
			{
				Item item = (Item)mList.Items[i];
				bool on = mList.GetItemChecked(i);
				// Existing rules keep their id; an added folder gets a fresh upper-case GUID,
				// which is used only if the entry is checked.
				string ruleId = item.Rule != null ? item.Rule.ID : Guid.NewGuid().ToString().ToUpper();
				// Existing rules only have Enabled set from the check box. A checked added folder
				// becomes an Include rule named by FolderName, of the type in the RuleType app
				// setting, covering that one folder; an unchecked one creates nothing.
				if (item.Rule != null)
					item.Rule.Enabled = on;
				else if (on)
					ProcessingRulesHelper.AddRuleWithFilters(mRules, new Guid(ruleId), true, true, ConfigurationManager.AppSettings["RuleType"], FolderName(item.Folder), "Include", providerId, new string[] { item.Folder });
				// The first checked entry in list order becomes default_rule_id for a new plan,
				// e.g. entry 2 when entry 1 is unchecked; with nothing checked it stays null and
				// CreateInstance writes no DefaultRule.
				if (on && firstRule == null)
					firstRule = ruleId;
			}
			// The rule set goes back into args for both new and modified plans.
			mArgs["rules"] = mRules;
			if (!mModify)
			{
				mArgs["provider_name"] = mPhotos ? ConfigWizard.PhotoProvider : ConfigWizard.LocalDiskProvider;
				// A blank name falls back to the destination's last folder name, e.g. D:\Backups
				// gives Backups.
				mArgs["provider_instance_name"] = mName.Text.Trim().Length > 0 ? mName.Text.Trim() : FolderName(dest);
				mArgs["dest"] = dest;
				// New plans start with secure off; ConfigProviderForm is where the flag can be
				// changed later.
				mArgs["secure"] = Boolean.FalseString;
				mArgs["default_rule_id"] = firstRule;
			}
			DialogResult = DialogResult.OK;
		}
	}
}
