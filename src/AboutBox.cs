/*
 * Builds a fixed-size About dialog entirely in code: every visible string comes from the
 * FormStrings resources, and the version line is filled from the running assembly's version
 * number.
 */
using System;
using System.Drawing;
using System.Reflection;
using System.Resources;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	/// <summary>The About dialog: program name, version from the assembly and copyright.</summary>
	public class AboutBox : Form
	{
		public AboutBox()
		{
			ResourceManager strings = new ResourceManager("Galvilix.BMU.Tools.FormStrings", Assembly.GetExecutingAssembly());
			Text = strings.GetString("About.Text");
			FormBorderStyle = FormBorderStyle.FixedDialog;
			MaximizeBox = false;
			MinimizeBox = false;
			StartPosition = FormStartPosition.CenterScreen;
			ClientSize = new Size(320, 140);
			Label info = new Label();
			info.SetBounds(12, 12, 296, 80);
			// The version resource string serves as a String.Format pattern with the assembly
			// version as argument {0}, so the number appears only where that placeholder sits in
			// the text.
			info.Text = strings.GetString("AboutMessageTitle.Text") + Environment.NewLine
				+ String.Format(strings.GetString("AboutMessageVersion.Text"), Assembly.GetExecutingAssembly().GetName().Version) + Environment.NewLine
				+ strings.GetString("AboutMessageCopyright.Text");
			Button ok = new Button();
			ok.SetBounds(228, 104, 80, 26);
			ok.Text = strings.GetString("OK.Text");
			ok.DialogResult = DialogResult.OK;
			Controls.AddRange(new Control[] { info, ok });
			AcceptButton = ok;
			// The single OK button is both accept and cancel button, so Enter and Esc each close
			// the dialog with DialogResult.OK.
			CancelButton = ok;
		}
	}
}
