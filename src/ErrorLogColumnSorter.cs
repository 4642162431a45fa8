using System;
using System.Collections;
using System.Windows.Forms;

namespace Galvilix.BMU.Tools
{
	// Sorts the error log's ListView by the text of one column, ignoring case.
	public class ErrorLogColumnSorter : IComparer
	{
		public int SortColumn { get; set; }
		public SortOrder Order { get; set; }

		public ErrorLogColumnSorter()
		{
			SortColumn = 0;
			Order = SortOrder.None;
		}

		public int Compare(object x, object y)
		{
			if (Order == SortOrder.None) return 0;
			int result = string.Compare(CellText(x as ListViewItem), CellText(y as ListViewItem), StringComparison.CurrentCultureIgnoreCase);
			return Order == SortOrder.Descending ? -result : result;
		}

		string CellText(ListViewItem item)
		{
			if (item == null || SortColumn < 0 || SortColumn >= item.SubItems.Count) return string.Empty;
			return item.SubItems[SortColumn].Text;
		}
	}
}
