// Stand-in for the maker's Galvilix.Utility library (not available here), written from the program's calls.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Galvilix.Utility
{
	// A ListView that raises ItemHover when the mouse rests on a cell, telling whether the cell's text is cut off.
	public class ListViewItemHover : ListView
	{
		public delegate void ItemHoverEventHandler(object sender, ItemHoverEventArgs e);

		public class ItemHoverEventArgs : EventArgs
		{
			public ItemHoverEventArgs(int item, int subItem, bool itemTextInvisible)
			{
				Item = item;
				SubItem = subItem;
				ItemTextInvisible = itemTextInvisible;
			}

			public int Item { get; private set; }
			public int SubItem { get; private set; }
			public bool ItemTextInvisible { get; private set; }
		}

		public event ItemHoverEventHandler ItemHover;

		readonly Timer mHoverTimer = new Timer();
		int mItem = -1, mSubItem = -1;

		public ListViewItemHover()
		{
			mHoverTimer.Interval = Math.Max(1, SystemInformation.MouseHoverTime);
			mHoverTimer.Tick += delegate
			{
				mHoverTimer.Stop();
				if (mItem >= 0 && mItem < Items.Count && ItemHover != null)
					ItemHover(this, new ItemHoverEventArgs(mItem, mSubItem, IsTextCutOff(mItem, mSubItem)));
			};
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			int item, subItem;
			CellAt(e.Location, out item, out subItem);
			if (item == mItem && subItem == mSubItem) return;
			mItem = item;
			mSubItem = subItem;
			mHoverTimer.Stop();
			if (item >= 0) mHoverTimer.Start();
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);
			mHoverTimer.Stop();
			mItem = mSubItem = -1;
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing) mHoverTimer.Dispose();
			base.Dispose(disposing);
		}

		void CellAt(Point p, out int item, out int subItem)
		{
			item = subItem = -1;
			ListViewItem lvi = GetItemAt(p.X, p.Y);
			if (lvi == null) return;
			if (View != View.Details || Columns.Count == 0)
			{
				item = lvi.Index;
				subItem = 0;
				return;
			}
			int left = lvi.GetBounds(ItemBoundsPortion.Entire).Left;
			foreach (int column in ColumnsInDisplayOrder())
			{
				int width = Columns[column].Width;
				if (p.X >= left && p.X < left + width)
				{
					item = lvi.Index;
					subItem = column;
					return;
				}
				left += width;
			}
		}

		int[] ColumnsInDisplayOrder()
		{
			int[] order = new int[Columns.Count];
			for (int i = 0; i < order.Length; i++) order[i] = i;
			Array.Sort(order, delegate(int a, int b) { return Columns[a].DisplayIndex.CompareTo(Columns[b].DisplayIndex); });
			return order;
		}

		// The text is cut off when it is wider than the room its cell leaves for text.
		bool IsTextCutOff(int item, int subItem)
		{
			ListViewItem lvi = Items[item];
			if (subItem < 0 || subItem >= lvi.SubItems.Count) return false;
			string text = lvi.SubItems[subItem].Text;
			if (string.IsNullOrEmpty(text)) return false;
			int room = subItem == 0 || View != View.Details || Columns.Count == 0
				? lvi.GetBounds(ItemBoundsPortion.Label).Width
				: Columns[subItem].Width;
			Font font = lvi.UseItemStyleForSubItems ? lvi.Font : lvi.SubItems[subItem].Font;
			int needed = TextRenderer.MeasureText(text, font ?? Font).Width + 6;
			return needed > room;
		}
	}
}
