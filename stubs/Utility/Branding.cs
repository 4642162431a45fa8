// Stand-in for the maker's Branding class of Galvilix.Utility (not available here): the default branding only.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvilix.Utility
{
	// The product's look. The default branding: the product font, the program's own icon, black text, a blank logo and
	// no background image (SetWindowBackground answers false). Names and link colours per type are the entries of the
	// Branding section of config/BackMeUp.xml (key = the type's name; a colour by name or #RRGGBB); a colour it does
	// not give is Color.Empty, so the screen keeps its own.
	public class Branding
	{
		public enum ColorType { ALERT_LINK_COLOR, AT_A_GLANCE_PROGRAM_STATUS_LINK }
		public enum NameType { NAME_LONG, PROGRAM_TITLE_MMC, Product }
		public enum IconType { Application }
		public enum ImageType { Logo }

		static readonly Branding sInstance = new Branding();
		readonly Font mFont = new Font("Microsoft Sans Serif", 8.25f);
		Icon mIcon;

		public static Branding Instance { get { return sInstance; } }

		public void SetFont(Control control) { control.Font = mFont; }

		public void SetWindowIcon(Form form, IconType type = IconType.Application)
		{
			if (mIcon == null)
				mIcon = Icon.ExtractAssociatedIcon(Application.ExecutablePath);
			form.Icon = mIcon;
		}

		public bool SetWindowBackground(Form form) { return false; }

		public void SetRegularTextColor(Control control) { control.ForeColor = Color.Black; }

		public Color GetColor(ColorType type) { return ColorTranslator.FromHtml(Setting(type.ToString())); }

		public string GetName(NameType type) { return Setting(type.ToString()); }

		static string Setting(string key)
		{
			return new XMLSettings.Settings("Backup", ConfigManager.Instance.PathToConfig("config\\BackMeUp.xml")).GetSettingStr("Branding", key, String.Empty);
		}

		public void SetWindowName(Form form, NameType type) { form.Text = GetName(type); }

		public void SetImage(PictureBox box, ImageType type = ImageType.Logo)
		{
			box.Image = new Bitmap(System.Math.Max(1, box.Width), System.Math.Max(1, box.Height));
		}

		public void SetButton(Button button)
		{
			button.Font = mFont;
			button.FlatStyle = FlatStyle.Standard;
		}
	}
}
