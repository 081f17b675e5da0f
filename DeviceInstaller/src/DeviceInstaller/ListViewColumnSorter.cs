namespace DeviceInstaller
{
	using System;
	using System.Collections;
	using System.Windows.Forms;

	/// <summary>
	/// Compares two ListView items by the text of one column, for sorting the device list.
	/// </summary>
	public class ListViewColumnSorter : IComparer
	{
		/// <summary>
		/// The index of the column compared. Column 0 is the item's own text.
		/// </summary>
		public int SortColumn = 0;

		/// <summary>
		/// The order of the sort. With SortOrder.None all items compare equal.
		/// </summary>
		public SortOrder Order = SortOrder.None;

		/// <summary>
		/// Compares the texts of SortColumn case-insensitively. An item with fewer sub-items
		/// than the column counts as empty text.
		/// </summary>
		public int Compare( object x, object y )
		{
			if( Order == SortOrder.None )
			{
				return 0;
			}
			int result = String.Compare( ColumnText( (ListViewItem)x ), ColumnText( (ListViewItem)y ), true );
			return ( Order == SortOrder.Descending )? -result: result;
		}

		private string ColumnText( ListViewItem item )
		{
			if( item == null || SortColumn < 0 || SortColumn >= item.SubItems.Count )
			{
				return "";
			}
			return item.SubItems[SortColumn].Text;
		}
	}
}
