// Stand-in for the maker's Galvilix.Controls library (not available here), written from the program's calls.
using System;
using System.Windows.Forms;
using Galvilix.Utility;

namespace Galvilix.Controls
{
	/// <summary>Asks whether to send a report of an unexpected error; OK sends it.</summary>
	public class ErrorReportForm : Form
	{
		readonly ErrorReport mReport = new ErrorReport();

		public ErrorReportForm(Exception e)
		{
			mReport.AddInfo("Exception", e.ToString());
			Text = "Error";
			ClientSize = new System.Drawing.Size(420, 160);
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterScreen;
			Label label = new Label();
			label.SetBounds(12, 12, 396, 90);
			label.Text = "An unexpected error occurred:\r\n" + e.Message + "\r\n\r\nSend an error report?";
			Button ok = new Button();
			ok.SetBounds(240, 120, 80, 26);
			ok.Text = "Send";
			ok.DialogResult = DialogResult.OK;
			Button cancel = new Button();
			cancel.SetBounds(328, 120, 80, 26);
			cancel.Text = "Don't send";
			cancel.DialogResult = DialogResult.Cancel;
			Controls.AddRange(new Control[] { label, ok, cancel });
			AcceptButton = ok;
			CancelButton = cancel;
		}

		public ErrorReport Report { get { return mReport; } }

		public void AddInfo(string title, string text) { mReport.AddInfo(title, text); }
	}
}
