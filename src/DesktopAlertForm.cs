using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	/// <summary>
	/// A small window in the corner of the screen that shows the latest activity message and hides
	/// itself again after a few seconds. Closing it turns desktop alerts off (the shell handles Closed).
	/// </summary>
	public class DesktopAlertForm : Form
	{
		private Label mMessageLabel;
		private Timer mHideTimer;

		public DesktopAlertForm()
		{
			FormBorderStyle = FormBorderStyle.FixedToolWindow;
			ShowInTaskbar = false;
			TopMost = true;
			StartPosition = FormStartPosition.Manual;
			ClientSize = new Size(280, 60);
			Text = new System.Resources.ResourceManager("Galvilix.BMU.Tools.FormStrings", typeof(DesktopAlertForm).Assembly).GetString("DesktopAlerts.Text");
			mMessageLabel = new Label();
			mMessageLabel.Dock = DockStyle.Fill;
			mMessageLabel.TextAlign = ContentAlignment.MiddleLeft;
			mMessageLabel.Padding = new Padding(6);
			Controls.Add(mMessageLabel);
			mHideTimer = new Timer();
			mHideTimer.Interval = 5000;
			mHideTimer.Tick += new EventHandler(mHideTimer_Tick);
		}

		protected override bool ShowWithoutActivation
		{
			get { return true; }
		}

		public string Message
		{
			set
			{
				mMessageLabel.Text = value;
				Rectangle area = Screen.PrimaryScreen.WorkingArea;
				SetDesktopLocation(area.Right - Width, area.Bottom - Height);
				Show();
				mHideTimer.Stop();
				mHideTimer.Start();
			}
		}

		private void mHideTimer_Tick(object sender, EventArgs e)
		{
			mHideTimer.Stop();
			Hide();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing)
				mHideTimer.Dispose();
			base.Dispose(disposing);
		}
	}
}
