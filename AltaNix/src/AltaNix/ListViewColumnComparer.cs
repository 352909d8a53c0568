using System.Windows.Forms;

namespace AltaNix
{
	/// <summary>
	/// Compares two list view items by one column (the column index is passed in).
	/// </summary>
	public delegate int ListViewColumnComparer(ListViewItem x, ListViewItem y, int columnIndex);
}
