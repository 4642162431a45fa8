// Stand-in for the maker's Galvilix.DataClad.UI control library (not available here), written from the program's calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvilix.DataClad.UI
{
	// Asks for the old and the new password; the caller checks them and may show the dialog again.
	public class ChangePasswordDialog : Form
	{
		readonly TextBox mOld = new TextBox(), mNew = new TextBox();

		public ChangePasswordDialog()
		{
			Text = "Change password";
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(300, 150);
			Label oldLabel = new Label(), newLabel = new Label();
			oldLabel.Text = "Old password:";
			newLabel.Text = "New password:";
			oldLabel.SetBounds(12, 12, 276, 18);
			mOld.SetBounds(12, 30, 276, 20);
			newLabel.SetBounds(12, 58, 276, 18);
			mNew.SetBounds(12, 76, 276, 20);
			mOld.PasswordChar = mNew.PasswordChar = '*';
			Button ok = new Button(), cancel = new Button();
			ok.Text = "OK";
			cancel.Text = "Cancel";
			ok.DialogResult = DialogResult.OK;
			cancel.DialogResult = DialogResult.Cancel;
			ok.SetBounds(132, 112, 75, 26);
			cancel.SetBounds(213, 112, 75, 26);
			Controls.AddRange(new Control[] { oldLabel, mOld, newLabel, mNew, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public TextBox OldPassword { get { return mOld; } }
		public TextBox NewPassword { get { return mNew; } }
	}
}
