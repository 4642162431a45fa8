/*
 * Collects a free-text message and an e-mail address in a modal dialog, plus title/text pairs the
 * caller adds through AddInfo. Report builds a new ErrorReport on each read: message first, e-mail
 * second, then the added pairs in the order they were added. The pairs are kept only in mInfo
 * until Report is read.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
	/// <summary>Takes the user's message and e-mail address; the report carries them and the attached information.</summary>
	public class FeedbackForm : Form
	{
		/// <summary>
		/// Each entry is a two-element array: title at index 0, text at index 1.
		/// </summary>
		private readonly List<string[]> mInfo = new List<string[]>();
		private readonly TextBox mMessageTextBox = new TextBox();
		private readonly TextBox mEmailTextBox = new TextBox();
		private readonly Button mOKButton = new Button();

		public FeedbackForm()
		{
			ResourceManager strings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
			// Every ampersand is removed from the resource text, e.g. "&Send" becomes "Send", so
			// an access-key marker does not show in the title bar.
			Text = strings.GetString("SendFeedback.Text").Replace("&", "");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(420, 300);
			Label messageLabel = new Label();
			messageLabel.SetBounds(12, 12, 396, 20);
			messageLabel.Text = strings.GetString("FeedbackMessage.Text");
			mMessageTextBox.SetBounds(12, 34, 396, 160);
			mMessageTextBox.Multiline = true;
			mMessageTextBox.ScrollBars = ScrollBars.Vertical;
			mMessageTextBox.TextChanged += new EventHandler(mMessageTextBox_TextChanged);
			Label emailLabel = new Label();
			emailLabel.SetBounds(12, 204, 396, 20);
			emailLabel.Text = strings.GetString("FeedbackEmail.Text");
			mEmailTextBox.SetBounds(12, 226, 396, 22);
			mOKButton.SetBounds(240, 262, 80, 26);
			mOKButton.Text = strings.GetString("OK.Text");
			// OK starts disabled and the TextChanged handler enables it once the message has text
			// other than spaces; the e-mail may stay empty.
			mOKButton.Enabled = false;
			mOKButton.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.SetBounds(328, 262, 80, 26);
			cancel.Text = strings.GetString("Cancel.Text");
			cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { messageLabel, mMessageTextBox, emailLabel, mEmailTextBox, mOKButton, cancel });
			CancelButton = cancel;
		}

		private void mMessageTextBox_TextChanged(object sender, EventArgs e)
		{
			mOKButton.Enabled = mMessageTextBox.Text.Trim().Length > 0;
		}

		/// <summary>
		/// Read it after the dialog closes; each read creates a separate report from the current
		/// control texts.
		/// </summary>
		public ErrorReport Report
		{
			get
			{
				ErrorReport report = new ErrorReport();
				// Message and e-mail are passed as typed, without trimming.
				report.AddInfo("Message", mMessageTextBox.Text);
				report.AddInfo("E-mail", mEmailTextBox.Text);
				foreach (string[] info in mInfo)
					report.AddInfo(info[0], info[1]);
				return report;
			}
		}

		public void AddInfo(string title, string text)
		{
			mInfo.Add(new string[] { title, text });
		}
	}
}
