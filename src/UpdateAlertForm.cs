/*
 * Builds a fixed-size pop-up with a bold title, a description label, a version line and a link,
 * taking their texts from the assembly's FormStrings resources. Callers fill it through the
 * write-only Description, Version and URL properties. Clicking the link opens the stored URL in a
 * browser, logs any failure and then closes the pop-up.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;
using Galvilix.Utility;

namespace Galvilix.BMU.Tools
{
	// The pop-up that tells of a new version: its description and version, and a link to its download page.
	public class UpdateAlertForm : DevComponents.DotNetBar.Balloon
	{
		private readonly Label mDescriptionLabel = new Label();
		private readonly Label mVersionLabel = new Label();
		private readonly LinkLabel mLink = new LinkLabel();
		private readonly ResourceManager mStrings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
		/// <summary>
		/// Stays null until URL is set; the click handler passes it on unchecked.
		/// </summary>
		private string mUrl;

		public UpdateAlertForm()
		{
			BackColor = SystemColors.Info;
			Paint += new PaintEventHandler(UpdateAlertForm_Paint);
			// The controls stack at y 8, 28, 76 and 96 and are 264 pixels wide, leaving an 8-pixel
			// margin on each side of the 280-pixel client area.
			ClientSize = new Size(280, 120);
			Label title = new Label();
			title.SetBounds(8, 8, 264, 18);
			title.Font = new Font(Font, FontStyle.Bold);
			title.Text = mStrings.GetString("UpdateAvailable.Text");
			mDescriptionLabel.SetBounds(8, 28, 264, 48);
			mVersionLabel.SetBounds(8, 76, 264, 16);
			mLink.SetBounds(8, 96, 264, 18);
			mLink.Text = mStrings.GetString("ClickHereForMoreInfo.Text");
			mLink.LinkClicked += new LinkLabelLinkClickedEventHandler(mLink_LinkClicked);
			Controls.AddRange(new Control[] { title, mDescriptionLabel, mVersionLabel, mLink });
		}

		private void UpdateAlertForm_Paint(object sender, PaintEventArgs e)
		{
			// Width - 1 and Height - 1 keep the right and bottom edges inside the form, because
			// DrawRectangle covers one pixel more than the width and height it is given.
			e.Graphics.DrawRectangle(SystemPens.WindowFrame, 0, 0, Width - 1, Height - 1);
		}

		private void mLink_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				InternetBrowser.LaunchBrowser(mUrl);
			}
			catch (Exception ex)
			{
				DBG.ERROR(ex.ToString());
			}
			// Close comes after the try/catch, so the pop-up closes even when the browser launch
			// throws.
			Close();
		}

		public string Description
		{
			set { mDescriptionLabel.Text = value; }
		}

		public string URL
		{
			set { mUrl = value; }
		}

		public string Version
		{
			// The resource text is a composite format with value as argument {0}, so the label
			// holds the formatted line, not the bare version.
			set { mVersionLabel.Text = String.Format(mStrings.GetString("AboutMessageVersion.Text"), value); }
		}
	}
}
