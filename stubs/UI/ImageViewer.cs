// Stand-in for the maker's Galvilix.DataClad.UI image viewer (not available here), written from the program's calls.
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace Galvilix.DataClad.UI
{
	public class ImageViewer
	{
		// A square thumbnail of the given width: the image scaled to fit, centred, its proportions kept.
		public Image ScaleImage(Image source, int width)
		{
			float scale = Math.Min((float)width / source.Width, (float)width / source.Height);
			int w = Math.Max(1, (int)(source.Width * scale)), h = Math.Max(1, (int)(source.Height * scale));
			Bitmap thumbnail = new Bitmap(width, width);
			using (Graphics g = Graphics.FromImage(thumbnail))
			{
				g.InterpolationMode = InterpolationMode.HighQualityBicubic;
				g.DrawImage(source, (width - w) / 2, (width - h) / 2, w, h);
			}
			return thumbnail;
		}
	}
}
