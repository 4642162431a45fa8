// Stand-in for the maker's Branding class of Galvilix.Utility (not available here): the default branding only.
using System.Drawing;
using System.Windows.Forms;

namespace Galvilix.Utility
{
	// The default branding: the product font, the program's own icon, the name Gartelix, black text, a blank logo
	// and no background image (SetWindowBackground answers false).
	public class Branding
	{
		public enum NameType { Product }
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

		public string GetName(NameType type) { return "Gartelix"; }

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
