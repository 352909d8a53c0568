/*
 * Makes ListView columns sortable by clicking their headers. ListViewSorter holds comparison
 * functions keyed by column index. On each click it assigns the list a new ListViewItemComparer
 * for that column and direction, which makes the list re-sort. The comparer shares the sorter's
 * dictionary, so comparers set later apply to the next sort. Columns without an entry compare as
 * text, and a null entry marks a column that ignores clicks.
 */
using System;
using System.Windows.Forms;
using TalviRen.Maths;
using System.Collections;
using System.Collections.Generic;

namespace AltaNix {
    public class ListViewSorter {
        Dictionary<int, ListViewColumnComparer> _columnComparers = new Dictionary<int, ListViewColumnComparer>();
        public ListViewSorter() {
        }

        /// <summary>
        /// Replaces any earlier comparer for the column. A null entry disables sorting for that
        /// column rather than falling back to text.
        /// </summary>
        public void SetColumnSorter(int columnIndex, ListViewColumnComparer comparer) {
            _columnComparers[columnIndex] = comparer;
        }
        public void DisableSortingForColumn(int columnIndex) {
            SetColumnSorter(columnIndex, null); // indicate that this column shouldn't hook into the click event
        }

        public void MakeSortable(ListView lv) {
            lv.ColumnClick += ListView_ColumnClick;
        }

        /// <summary>
        /// With no comparers registered, every column sorts as text. The sorter stays alive through
        /// the event subscription.
        /// </summary>
        public static void MakeSortableByText(ListView lv) {
            var sorter = new ListViewSorter();
            sorter.MakeSortable(lv);
        }

        public static int TextColumnComparer(ListViewItem lvi1, ListViewItem lvi2, int columnIndex) {
            return (String.Compare(lvi1.SubItems[columnIndex].Text, lvi2.SubItems[columnIndex].Text));
        }
        /// <summary>
        /// Numbers order by value and come before any text that does not parse, e.g. "5" before
        /// "n/a"; two unparsable cells compare as text. Descending order inverts this, putting
        /// unparsable cells first.
        /// </summary>
        public static int NumericColumnComparer(ListViewItem lvi1, ListViewItem lvi2, int columnIndex) {
            double left, right;
            var leftParsed = double.TryParse(lvi1.SubItems[columnIndex].Text, out left);
            var rightParsed = double.TryParse(lvi2.SubItems[columnIndex].Text, out right);
            if (leftParsed && rightParsed) {
                if (left < right) return -1; else if (left > right) return 1; else return 0;
            } else if (leftParsed) {
                return -1;
            } else if (rightParsed) {
                return 1;
            } else {
                return TextColumnComparer(lvi1, lvi2, columnIndex);
            }
        }
        /// <summary>
        /// Uses the same ordering as the numeric comparer, but cells are read with Angle.FromDms,
        /// and any exception it throws counts as not parsed.
        /// </summary>
        public static int SexagesimalColumnComparer(ListViewItem lvi1, ListViewItem lvi2, int columnIndex) {
            Angle left = Angle.Zero;
            Angle right = Angle.Zero;
            bool leftParsed = false;
            bool rightParsed = false;
            try {
                left = Angle.FromDms(lvi1.SubItems[columnIndex].Text);
                leftParsed = true;
            } catch {
            }
            try {
                right = Angle.FromDms(lvi2.SubItems[columnIndex].Text);
                rightParsed = true;
            } catch {
            }
            if (leftParsed && rightParsed) {
                if (left < right) return -1; else if (left > right) return 1; else return 0;
            } else if (leftParsed) {
                return -1;
            } else if (rightParsed) {
                return 1;
            } else {
                return TextColumnComparer(lvi1, lvi2, columnIndex);
            }
        }

        private void ListView_ColumnClick(object sender, ColumnClickEventArgs e) {
            // A null entry returns before the ListView's sorter is touched, so the current order
            // stays.
            if (_columnComparers.ContainsKey(e.Column) && _columnComparers[e.Column] == null)
                return; // the user has declared that this column shouldn't actually be sortable
            ListView lv = (ListView)sender;

            int sortColumn = -1;
            SortOrder sortOrder = SortOrder.None;
            // Determine if clicked column is already the column that is being sorted.
            var currentComparer = lv.ListViewItemSorter as ListViewItemComparer;
            // A sorter of another type, or none at all, leaves sortColumn at -1, so the click
            // always sorts ascending.
            if (currentComparer != null) {
                sortColumn = currentComparer.SortColumnIndex;
                sortOrder = currentComparer.SortOrder;
            }
            // Clicking the column already sorted toggles the direction; one sorted with
            // SortOrder.None becomes ascending.
            if (e.Column == sortColumn) {
                // Reverse the current sort direction for this column.
                if (sortOrder == System.Windows.Forms.SortOrder.Ascending) {
                    sortOrder = System.Windows.Forms.SortOrder.Descending;
                } else {
                    sortOrder = System.Windows.Forms.SortOrder.Ascending;
                }
            } else {
                // Set the column number that is to be sorted; default to ascending.
                sortOrder = System.Windows.Forms.SortOrder.Ascending;
            }
            // Perform the sort with these new sort options.
            lv.ListViewItemSorter = new ListViewItemComparer(e.Column, sortOrder, _columnComparers);
        }
    }

    // This class is an implementation of the 'IComparer' interface.
    public class ListViewItemComparer : IComparer {
        public int SortColumnIndex;
        public SortOrder SortOrder;
        Dictionary<int, ListViewColumnComparer> _columnComparers;

        public ListViewItemComparer() {
            SortColumnIndex = 0;
            SortOrder = SortOrder.Ascending;
            _columnComparers = new Dictionary<int, ListViewColumnComparer>();
        }
        public ListViewItemComparer(int column, SortOrder order) {
            SortColumnIndex = column;
            SortOrder = order;
            _columnComparers = new Dictionary<int, ListViewColumnComparer>();
        }
        public ListViewItemComparer(int column, SortOrder order, Dictionary<int, ListViewColumnComparer> columnComparers) {
            SortColumnIndex = column;
            SortOrder = order;
            _columnComparers = columnComparers;
        }

        /// <summary>
        /// Both items are cast to ListViewItem, so this comparer only works as a ListView item
        /// sorter.
        /// </summary>
        public int Compare(object x, object y) {
            var lvi1 = (ListViewItem)x;
            var lvi2 = (ListViewItem)y;
            int compareResult;
            // Compare the two items, using the predefined comparer for this column if there is one
            if (_columnComparers.ContainsKey(SortColumnIndex)) {
                compareResult = _columnComparers[SortColumnIndex].Invoke(lvi1, lvi2, SortColumnIndex);
            } else {
                compareResult = ListViewSorter.TextColumnComparer(lvi1, lvi2, SortColumnIndex);
            }
            // Negating the result flips the order for descending, e.g. -1 from the ascending
            // compare becomes 1.
            if ( SortOrder == SortOrder.Descending) {
                compareResult = -compareResult; // invert to sort in the other direction
            }
            return compareResult;
        }
    }
}
