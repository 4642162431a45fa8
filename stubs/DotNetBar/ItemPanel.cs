// Stand-in for DevComponents DotNetBar (a third-party library that can't be had here), written from the program's calls: ItemPanel, a vertical list of option buttons.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
	public class ItemPanel : ScrollableControl
	{
		readonly SubItemsCollection mItems = new SubItemsCollection(null);
		readonly ElementStyle mBackgroundStyle = new ElementStyle();
		ButtonItem mHot;

		public ItemPanel()
		{
			SetStyle(ControlStyles.SupportsTransparentBackColor | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint
				| ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw, true);
			AutoScroll = true;
			mItems.ListChanged = delegate { UpdateScrollSize(); Invalidate(); };
		}

		public SubItemsCollection Items { get { return mItems; } }
		public ElementStyle BackgroundStyle { get { return mBackgroundStyle; } }
		/// <summary>
		/// LayoutOrientation, LicenseKey and Style are stored but never read in this stub, and rows
		/// are always stacked vertically, unlike DotNetBar's ItemPanel, which can also lay its
		/// items out horizontally.
		/// </summary>
		public eOrientation LayoutOrientation { get; set; }
		public string LicenseKey { get; set; }
		public eDotNetBarStyle Style { get; set; }

		public ButtonItem GetChecked()
		{
			foreach (BaseItem item in mItems)
			{
				ButtonItem b = item as ButtonItem;
				if (b != null && b.Visible && b.Checked)
					return b;
			}
			return null;
		}

		public BaseItem GetItem(string name)
		{
			foreach (BaseItem item in mItems)
				if (item.Name == name)
					return item;
			return null;
		}

		Rectangle ContentBounds
		{
			get
			{
				ElementStyle s = mBackgroundStyle;
				return new Rectangle(s.PaddingLeft + s.BorderLeftWidth, s.PaddingTop + s.BorderTopWidth,
					Math.Max(0, ClientSize.Width - s.PaddingLeft - s.PaddingRight - s.BorderLeftWidth - s.BorderRightWidth),
					Math.Max(0, ClientSize.Height - s.PaddingTop - s.PaddingBottom - s.BorderTopWidth - s.BorderBottomWidth));
			}
		}

		void UpdateScrollSize()
		{
			int n = 0;
			foreach (BaseItem item in mItems)
				if (item is ButtonItem && item.Visible)
					n++;
			AutoScrollMinSize = new Size(0, n * ItemPainter.RowHeight + mBackgroundStyle.PaddingTop + mBackgroundStyle.PaddingBottom);
		}

		// Calls back for each visible row with its bounds in client coordinates; stops when the callback returns true.
		ButtonItem ForEachRow(Func<ButtonItem, Rectangle, bool> action)
		{
			Rectangle c = ContentBounds;
			int y = c.Y + AutoScrollPosition.Y;
			foreach (BaseItem item in mItems)
			{
				ButtonItem b = item as ButtonItem;
				if (b == null || !b.Visible)
					continue;
				if (action(b, new Rectangle(c.X, y, c.Width, ItemPainter.RowHeight)))
					return b;
				y += ItemPainter.RowHeight;
			}
			return null;
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			Graphics g = e.Graphics;
			if (!mBackgroundStyle.BackColor.IsEmpty)
				using (SolidBrush b = new SolidBrush(mBackgroundStyle.BackColor))
					g.FillRectangle(b, ClientRectangle);
			ForEachRow(delegate (ButtonItem item, Rectangle r)
			{
				Color fore = item.Enabled ? ForeColor : SystemColors.GrayText;
				if (item.Checked)
				{
					g.FillRectangle(SystemBrushes.Highlight, r);
					fore = SystemColors.HighlightText;
				}
				else if (item == mHot && item.Enabled)
					using (SolidBrush b = new SolidBrush(Color.FromArgb(60, SystemColors.Highlight)))
						g.FillRectangle(b, r);
				ItemPainter.DrawRow(g, item, r, Font, fore, false);
				return false;
			});
			mBackgroundStyle.DrawBorder(g, ClientRectangle);
		}

		ButtonItem HitTest(Point p)
		{
			return ForEachRow(delegate (ButtonItem item, Rectangle r) { return r.Contains(p); });
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			ButtonItem hot = HitTest(e.Location);
			if (hot != mHot)
			{
				mHot = hot;
				Invalidate();
			}
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			mHot = null;
			Invalidate();
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			ButtonItem item = e.Button == MouseButtons.Left ? HitTest(e.Location) : null;
			if (item == null || !item.Enabled)
				return;
			if (!string.IsNullOrEmpty(item.OptionGroup))
				item.Checked = true;
			item.RaiseClick();
		}
	}
}
