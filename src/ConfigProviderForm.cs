/*
 * The constructor fills three fields (user name, destination folder, secure flag) from the plan
 * settings it is given, defaulting each missing entry. mOK_Click validates the destination and
 * writes the edited values into the temp copy. The caller reads that copy back through
 * GetSettingsResult after ShowDialog. The settings object passed in is only read, never written.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Galvilix.BMU.Configuration;

namespace Galvilix.BMU.Tools
{
	// Change settings: the plan's name, destination folder and password protection. OK writes them into a copy of
	// the plan file in the temp folder (the shell copies it over the plan); Cancel writes nothing.
	public class ConfigProviderForm : Form
	{
		private readonly XMLSettings.Settings mSettings;
		private readonly TextBox mName;
		private readonly TextBox mDest;
		private readonly CheckBox mSecure;
		/// <summary>
		/// Stays null until OK passes validation, so GetSettingsResult returns null after Cancel or
		/// any other way of closing.
		/// </summary>
		private XMLSettings.Settings mResult;

		public ConfigProviderForm(XMLSettings.Settings settings)
		{
			mSettings = settings;
			Text = ConfigWizardForm.Strings.GetString("ChangeSelectedSettings.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(460, 170);
			ConfigWizardForm.Put(this, new Label(), null, 12, 12, 436, "BackupName.Text");
			mName = ConfigWizardForm.Put(this, new TextBox(), "mName", 12, 30, 436, null);
			ConfigWizardForm.Put(this, new Label(), null, 12, 60, 436, "BackupToFolder.Text");
			mDest = ConfigWizardForm.Put(this, new TextBox(), "mDest", 12, 78, 350, null);
			ConfigWizardForm.Put(this, new Button(), null, 368, 77, 80, "Browse.Text").Click += new EventHandler(mBrowse_Click);
			mSecure = ConfigWizardForm.Put(this, new CheckBox(), "mSecure", 12, 106, 436, "SecureBackup.Text");
			AcceptButton = ConfigWizardForm.Put(this, new Button(), "mOK", 282, 136, 80, "OK.Text");
			((Button)AcceptButton).Click += new EventHandler(mOK_Click);
			CancelButton = ConfigWizardForm.Put(this, new Button(), "mCancel", 368, 136, 80, "Cancel.Text");
			((Button)CancelButton).DialogResult = DialogResult.Cancel;
			mName.Text = settings.GetSettingStr("Instance", "User Name", "");
			mDest.Text = settings.GetSettingStr("ProviderSettings", "dest", "");
			// A missing secure entry defaults to the False string; Convert.ToBoolean accepts only
			// "True"/"False" text in any letter case, so any other stored value throws here while
			// the form is being built.
			mSecure.Checked = Convert.ToBoolean(settings.GetSettingStr("ProviderSettings", "secure", Boolean.FalseString));
		}

		private void mBrowse_Click(object sender, EventArgs e)
		{
			ConfigWizardForm.Browse(mDest);
		}

		private void mOK_Click(object sender, EventArgs e)
		{
			// A destination of only spaces counts as empty; returning without setting DialogResult
			// keeps the dialog open.
			if (mDest.Text.Trim().Length == 0)
			{
				MessageBox.Show(this, ConfigWizardForm.Strings.GetString("EmptyPath.Text"));
				return;
			}
			// The copy keeps the plan file's name, e.g. a plan at C:\plans\A.xml is copied to
			// <temp>\A.xml; overwrite is true, so a copy left from an earlier run is replaced.
			string temp = Path.Combine(Path.GetTempPath(), Path.GetFileName(mSettings.XMLFileName));
			File.Copy(mSettings.XMLFileName, temp, true);
			mResult = new XMLSettings.Settings("", temp);
			mResult.SaveSettingStr("Instance", "User Name", mName.Text.Trim());
			mResult.SaveSettingStr("ProviderSettings", "dest", mDest.Text.Trim());
			mResult.SaveSettingStr("ProviderSettings", "secure", mSecure.Checked.ToString());
			// DialogResult is set last, so the modal dialog closes only after all three values are
			// saved into the copy.
			DialogResult = DialogResult.OK;
		}

		public XMLSettings.Settings GetSettingsResult()
		{
			return mResult;
		}
	}
}
