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
		readonly Label mDescriptionLabel = new Label(), mVersionLabel = new Label();
		readonly LinkLabel mLink = new LinkLabel();
		readonly ResourceManager mStrings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
		string mUrl;

		public UpdateAlertForm()
		{
			BackColor = SystemColors.Info;
			Paint += delegate(object sender, PaintEventArgs e) { e.Graphics.DrawRectangle(SystemPens.WindowFrame, 0, 0, Width - 1, Height - 1); };
			ClientSize = new Size(280, 120);
			Label title = new Label();
			title.SetBounds(8, 8, 264, 18);
			title.Font = new Font(Font, FontStyle.Bold);
			title.Text = mStrings.GetString("UpdateAvailable.Text");
			mDescriptionLabel.SetBounds(8, 28, 264, 48);
			mVersionLabel.SetBounds(8, 76, 264, 16);
			mLink.SetBounds(8, 96, 264, 18);
			mLink.Text = mStrings.GetString("ClickHereForMoreInfo.Text");
			mLink.LinkClicked += delegate
			{
				try
				{
					InternetBrowser.LaunchBrowser(mUrl);
				}
				catch (Exception ex)
				{
					DBG.ERROR(ex.ToString());
				}
				Close();
			};
			Controls.AddRange(new Control[] { title, mDescriptionLabel, mVersionLabel, mLink });
		}

		public string Description { set { mDescriptionLabel.Text = value; } }
		public string URL { set { mUrl = value; } }
		public string Version { set { mVersionLabel.Text = String.Format(mStrings.GetString("AboutMessageVersion.Text"), value); } }
	}
}
