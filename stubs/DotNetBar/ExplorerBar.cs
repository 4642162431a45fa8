// Stand-in for DevComponents DotNetBar (a third-party library that can't be had here), written from the program's calls: the owner-drawn ExplorerBar.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	// Draws one item row (image, then text) for ExplorerBar and ItemPanel.
	internal static class ItemPainter
	{
		internal const int RowHeight = 22;

		internal static void DrawRow(Graphics g, ButtonItem item, Rectangle r, Font font, Color color, bool underline)
		{
			int x = r.X + 4;
			if (item.Image != null)
			{
				int size = Math.Min(16, r.Height - 4);
				g.DrawImage(item.Image, new Rectangle(x, r.Y + (r.Height - size) / 2, size, size));
				x += size + 4;
			}
			Rectangle tr = new Rectangle(x, r.Y, Math.Max(0, r.Right - x), r.Height);
			using (Font f = underline ? new Font(font, font.Style | FontStyle.Underline) : null)
				TextRenderer.DrawText(g, item.Text, f ?? font, tr, color,
					TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
		}
	}

	// Scrolls when its groups are taller than it.
	public class ExplorerBar : ScrollableControl, ISupportInitialize
	{
		struct Hit
		{
			public Rectangle Bounds;
			public BaseItem Item;
			public Hit(Rectangle bounds, BaseItem item) { Bounds = bounds; Item = item; }
		}

		const int Gap = 6, TitleHeight = 25;
		readonly SubItemsCollection mGroups = new SubItemsCollection(null);
		readonly ElementStyle mBackStyle = new ElementStyle();
		readonly ColorScheme mColorScheme = new ColorScheme();
		readonly List<Hit> mHits = new List<Hit>();
		readonly List<KeyValuePair<ExplorerBarGroupItem, Rectangle>> mBodies = new List<KeyValuePair<ExplorerBarGroupItem, Rectangle>>();
		BaseItem mHot;
		bool mInitializing;

		public ExplorerBar()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			mGroups.ListChanged = delegate { RecalcLayout(); };
			AutoScroll = true;
		}

		public SubItemsCollection Groups { get { return mGroups; } }
		/// <summary>
		/// BackStyle, ColorScheme, GroupImages, Images, StockStyle and ThemeAware are stored but
		/// never read in this stub, so they change nothing on screen, unlike DotNetBar, which uses
		/// them to paint the bar and its groups; only each group's own styles and image are drawn.
		/// </summary>
		public ElementStyle BackStyle { get { return mBackStyle; } }
		public ColorScheme ColorScheme { get { return mColorScheme; } }
		public ImageList GroupImages { get; set; }
		public ImageList Images { get; set; }
		public eExplorerBarStockStyle StockStyle { get; set; }
		public bool ThemeAware { get; set; }

		public void BeginInit() { mInitializing = true; }

		public void EndInit()
		{
			mInitializing = false;
			RecalcLayout();
		}

		public void RecalcLayout()
		{
			if (mInitializing || IsDisposed)
				return;
			mHits.Clear();
			mBodies.Clear();
			int y = Gap, w = Math.Max(0, ClientSize.Width - 2 * Gap);
			foreach (BaseItem gi in mGroups)
			{
				ExplorerBarGroupItem group = gi as ExplorerBarGroupItem;
				if (group == null || !group.Visible)
					continue;
				mHits.Add(new Hit(new Rectangle(Gap, y, w, TitleHeight), group));
				y += TitleHeight;
				if (group.Expanded)
				{
					int top = y;
					y += 4;
					foreach (BaseItem si in group.SubItems)
					{
						ButtonItem item = si as ButtonItem;
						if (item == null || !item.Visible)
							continue;
						mHits.Add(new Hit(new Rectangle(Gap + 4, y, w - 8, ItemPainter.RowHeight), item));
						y += ItemPainter.RowHeight;
					}
					y += 4;
					mBodies.Add(new KeyValuePair<ExplorerBarGroupItem, Rectangle>(group, new Rectangle(Gap, top, w, y - top)));
				}
				y += Gap + 4;
			}
			AutoScrollMinSize = new Size(0, y);
			Invalidate();
		}

		protected override void OnResize(EventArgs e)
		{
			base.OnResize(e);
			RecalcLayout();
		}

		protected override void OnFontChanged(EventArgs e)
		{
			base.OnFontChanged(e);
			RecalcLayout();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			g.TranslateTransform(AutoScrollPosition.X, AutoScrollPosition.Y);
			foreach (KeyValuePair<ExplorerBarGroupItem, Rectangle> body in mBodies)
			{
				ElementStyle bs = body.Key.BackStyle;
				using (SolidBrush b = new SolidBrush(bs.BackColor.IsEmpty ? SystemColors.Window : bs.BackColor))
					g.FillRectangle(b, body.Value);
				bs.DrawBorder(g, body.Value);
			}
			foreach (Hit hit in mHits)
			{
				ExplorerBarGroupItem group = hit.Item as ExplorerBarGroupItem;
				if (group != null)
					DrawTitle(g, group, hit.Bounds, hit.Item == mHot);
				else
				{
					ButtonItem item = (ButtonItem)hit.Item;
					bool hot = item == mHot && item.Enabled;
					Color c = !item.Enabled ? SystemColors.GrayText
						: hot && !item.HotForeColor.IsEmpty ? item.HotForeColor
						: item.ForeColor.IsEmpty ? ForeColor : item.ForeColor;
					ItemPainter.DrawRow(g, item, hit.Bounds, Font, c, hot);
				}
			}
		}

		void DrawTitle(Graphics g, ExplorerBarGroupItem group, Rectangle r, bool hot)
		{
			ElementStyle ts = hot ? group.TitleHotStyle : group.TitleStyle;
			Color c1 = ts.BackColor.IsEmpty ? SystemColors.ControlLightLight : ts.BackColor;
			Color c2 = ts.BackColor2.IsEmpty ? c1 : ts.BackColor2;
			if (r.Width > 0)
				using (LinearGradientBrush b = new LinearGradientBrush(r, c1, c2, LinearGradientMode.Horizontal))
					g.FillRectangle(b, r);
			int x = r.X + 6;
			if (group.Image != null)
			{
				g.DrawImage(group.Image, new Rectangle(x, r.Y + (r.Height - 16) / 2, 16, 16));
				x += 20;
			}
			int cx = r.Right - 20, cy = r.Y + r.Height / 2;
			Color ec = hot ? group.ExpandHotForeColor : group.ExpandForeColor;
			Color eb = hot ? group.ExpandHotBorderColor : group.ExpandBorderColor;
			g.SmoothingMode = SmoothingMode.AntiAlias;
			using (Pen p = new Pen(eb.IsEmpty ? SystemColors.ControlDark : eb))
				g.DrawEllipse(p, cx - 8, cy - 8, 16, 16);
			int d = group.Expanded ? -1 : 1;
			using (Pen p = new Pen(ec.IsEmpty ? SystemColors.ControlText : ec, 2))
				g.DrawLines(p, new Point[] { new Point(cx - 4, cy - 2 * d), new Point(cx, cy + 2 * d), new Point(cx + 4, cy - 2 * d) });
			g.SmoothingMode = SmoothingMode.Default;
			using (Font bold = new Font(Font, FontStyle.Bold))
				TextRenderer.DrawText(g, group.Text, bold, new Rectangle(x, r.Y, Math.Max(0, cx - 10 - x), r.Height),
					ts.TextColor.IsEmpty ? ForeColor : ts.TextColor,
					TextFormatFlags.VerticalCenter | TextFormatFlags.Left | TextFormatFlags.EndEllipsis | TextFormatFlags.SingleLine);
		}

		BaseItem HitTest(Point p)
		{
			p.Offset(-AutoScrollPosition.X, -AutoScrollPosition.Y);
			foreach (Hit hit in mHits)
				if (hit.Bounds.Contains(p))
					return hit.Item;
			return null;
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			BaseItem hot = HitTest(e.Location);
			if (hot != mHot)
			{
				mHot = hot;
				Cursor = hot != null && hot.Enabled ? Cursors.Hand : Cursors.Default;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			if (mHot != null)
			{
				mHot = null;
				Cursor = Cursors.Default;
				Invalidate();
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button != MouseButtons.Left)
				return;
			BaseItem hit = HitTest(e.Location);
			ExplorerBarGroupItem group = hit as ExplorerBarGroupItem;
			if (group != null)
				group.Expanded = !group.Expanded;
			else if (hit != null && hit.Enabled)
				((ButtonItem)hit).RaiseClick();
		}
	}
}
