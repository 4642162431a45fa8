/*
 * Builds the registration dialog in code and exposes its entries as read-only properties for the
 * caller to read after ShowDialog. Only the serial field drives any state: its TextChanged handler
 * re-checks the trimmed serial on every edit. The e-mail field and the three check boxes have no
 * checks and do not affect OK. The constructor's pubKey argument is not read by this code.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	// Asks for the serial number, the e-mail address, the kind of use and whether to hear of updates; OK only with a serial.
	public class RegisterEmailForm : Form
	{
		private readonly TextBox mSerialText = new TextBox();
		private readonly TextBox mEmailText = new TextBox();
		private readonly CheckBox mPersonalCheck = new CheckBox();
		private readonly CheckBox mBusinessCheck = new CheckBox();
		private readonly CheckBox mUpdateCheck = new CheckBox();
		private readonly Button mOkButton = new Button();

		public RegisterEmailForm(string pubKey)
		{
			ResourceManager strings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
			Text = strings.GetString("RegistrationTitle.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(360, 250);
			Label welcome = new Label();
			Label serial = new Label();
			Label email = new Label();
			welcome.SetBounds(12, 12, 336, 32);
			welcome.Text = strings.GetString("RegistrationWelcome.Text");
			serial.SetBounds(12, 48, 336, 16);
			serial.Text = strings.GetString("EnterProductKeyDesc.Text");
			mSerialText.SetBounds(12, 66, 336, 20);
			mSerialText.TextChanged += new EventHandler(mSerialText_TextChanged);
			email.SetBounds(12, 96, 336, 16);
			email.Text = strings.GetString("ProvideEmailAddr.Text");
			mEmailText.SetBounds(12, 114, 336, 20);
			// Personal and business use are two independent check boxes, not radio buttons, so
			// both, one or neither can be checked and reported.
			mPersonalCheck.SetBounds(12, 144, 160, 20);
			mPersonalCheck.Text = strings.GetString("PersonalUse.Text");
			mBusinessCheck.SetBounds(180, 144, 168, 20);
			mBusinessCheck.Text = strings.GetString("BusinessUse.Text");
			mUpdateCheck.SetBounds(12, 170, 336, 20);
			mUpdateCheck.Text = strings.GetString("StayInformed.Text");
			mOkButton.SetBounds(184, 212, 80, 26);
			mOkButton.Text = strings.GetString("OK.Text");
			mOkButton.DialogResult = DialogResult.OK;
			// OK starts disabled because the serial box starts empty; its DialogResult lets it
			// close the dialog without a click handler.
			mOkButton.Enabled = false;
			Button cancel = new Button();
			cancel.SetBounds(268, 212, 80, 26);
			cancel.Text = strings.GetString("Cancel.Text");
			cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { welcome, serial, mSerialText, email, mEmailText, mPersonalCheck, mBusinessCheck, mUpdateCheck, mOkButton, cancel });
			// Enter triggers OK only while the button is enabled, since a disabled accept button
			// does not perform its click.
			AcceptButton = mOkButton;
			CancelButton = cancel;
		}

		private void mSerialText_TextChanged(object sender, EventArgs e)
		{
			// Runs on every edit of the serial box; a serial of only spaces trims to empty, e.g. "
			// " keeps OK disabled.
			mOkButton.Enabled = SerialNumber.Length > 0;
		}

		public string SerialNumber
		{
			// Both text properties return trimmed text, so leading and trailing spaces do not
			// reach the caller.
			get { return mSerialText.Text.Trim(); }
		}

		public string Email
		{
			get { return mEmailText.Text.Trim(); }
		}

		public bool PersonalUseChecked
		{
			get { return mPersonalCheck.Checked; }
		}

		public bool BusinessUseChecked
		{
			get { return mBusinessCheck.Checked; }
		}

		public bool UpdateChecked
		{
			get { return mUpdateCheck.Checked; }
		}
	}
}
