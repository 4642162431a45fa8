/*
 * The ListView calls Compare for each pair of rows it orders. SortColumn and Order are set from
 * outside before a sort, and Descending negates the ascending result.
 */
using System;
using System.Collections;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	// Sorts the error log's ListView by the text of one column, ignoring case.
	public class ErrorLogColumnSorter : IComparer
	{
		private int mSortColumn;
		private SortOrder mOrder;

		public ErrorLogColumnSorter()
		{
			mSortColumn = 0;
			mOrder = SortOrder.None;
		}

		public int SortColumn
		{
			get { return mSortColumn; }
			set { mSortColumn = value; }
		}

		public SortOrder Order
		{
			get { return mOrder; }
			set { mOrder = value; }
		}

		public int Compare(object x, object y)
		{
			// None reports every pair as equal, so the comparer imposes no order.
			if (mOrder == SortOrder.None)
				return 0;
			int result = string.Compare(CellText(x as ListViewItem), CellText(y as ListViewItem), StringComparison.CurrentCultureIgnoreCase);
			return mOrder == SortOrder.Descending ? -result : result;
		}

		private string CellText(ListViewItem item)
		{
			// Non-ListViewItem arguments and out-of-range columns compare as empty text, so such
			// rows sort first in ascending order.
			if (item == null || mSortColumn < 0 || mSortColumn >= item.SubItems.Count)
				return string.Empty;
			return item.SubItems[mSortColumn].Text;
		}
	}
}
