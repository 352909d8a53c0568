/*
 * Draws a grid cell as a bar filled in proportion to a percentage, plus text. The column installs
 * the cell as its template. The cell hands the image-cell base a placeholder image, lets the base
 * paint everything but the content, then fills the bar and draws the text itself. A value can be a
 * double percentage, a two-element object array of text and double, or a ProgressCellValue.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Imaging;

namespace AltaNix {
    // use this for a cell value which shows both a progress bar and some text (like "50% Dark")
    public class ProgressCellValue {
        public string DisplayText { get; set; }
        /// <summary>
        /// A percent on a 0–100 scale; painting clamps the bar to that range but prints the number
        /// as given.
        /// </summary>
        public double ProgressPercent { get; set; }
    }

    // use this col type if the cell values are either a double or a ProgressCellValue
    public class DataGridViewProgressColumn : DataGridViewImageColumn {
        public DataGridViewProgressColumn() {
            CellTemplate = new DataGridViewProgressCell();
        }
    }

    class DataGridViewProgressCell : DataGridViewImageCell {
        static Image _emptyImage;
        static StringFormat _stringFormat;
        static DataGridViewProgressCell() {
            _stringFormat = new StringFormat() {
                Alignment = StringAlignment.Near, Trimming = StringTrimming.EllipsisCharacter,
                LineAlignment = StringAlignment.Center,
                FormatFlags = StringFormatFlags.NoWrap
            };
            // Shared by every cell and only returned as the formatted value, since Paint leaves
            // out the content foreground where it would be drawn.
            _emptyImage = new Bitmap(1, 1, PixelFormat.Format32bppArgb);
        }

        public DataGridViewProgressCell() {
            this.ValueType = typeof(int);
        }

        // return the image that is to be painted. In our case that is always the same 1x1
        // px transparent image.
        protected override object GetFormattedValue(object value, int rowIndex,
          ref DataGridViewCellStyle cellStyle, TypeConverter valueTypeConverter,
          TypeConverter formattedValueTypeConverter, DataGridViewDataErrorContexts context) {
            return (_emptyImage);
        }

        // Paint the cell.
        protected override void Paint(Graphics g, Rectangle clipBounds, Rectangle cellBounds, int rowIndex,
                                      DataGridViewElementStates cellState, object value, object formattedValue,
                                      string errorText, DataGridViewCellStyle cellStyle,
                                      DataGridViewAdvancedBorderStyle advancedBorderStyle,
                                      DataGridViewPaintParts paintParts) {
            // Paint the base content
            double progress = 0;
            string displayText = "";
            // Any other value, including null or an array of another length, leaves progress at 0
            // and the text empty, so only the text-only branch runs.
            if (value is double) {
                progress = (double)value;
                displayText = string.Format("{0:0}%", progress);
            } else if (value is object[]) {
                object[] columns = (object[])value;
                if (columns.Length == 2) {
                    if (columns[0] is string) displayText = (string)columns[0];
                    if (columns[1] is double) progress = (double)columns[1];
                }
            } else if (value is ProgressCellValue) {
                var cellValue = (value as ProgressCellValue);
                displayText = cellValue.DisplayText;
                progress = cellValue.ProgressPercent;
            }
            // Converts to a 0–1 fraction and clamps it, e.g. 150 becomes 1 and -5 becomes 0, so
            // the bar never extends past the cell.
            float percentage = (float)progress/100f;
            if (percentage < 0f) percentage = 0f;
            if (percentage > 1f) percentage = 1f;

            using (Brush gridBrush = new SolidBrush(cellStyle.ForeColor),
                   brSelected = new SolidBrush(cellStyle.SelectionForeColor),
                   backColorBrush = new SolidBrush(Color.FromArgb(163, 189, 242))) {
                // Background, borders and selection come from the base; ContentForeground is
                // masked out so the placeholder image is not drawn over the bar.
                base.Paint(g, clipBounds, cellBounds,
                    rowIndex, cellState, value, formattedValue, errorText,
                    cellStyle, advancedBorderStyle, paintParts & ~DataGridViewPaintParts.ContentForeground);

                // With no progress, only the text is drawn, in the selection fore colour on the
                // current row; when the grid has no current row the comparison is false and the
                // normal fore colour is used.
                if (percentage > 0.0) {
                    // The bar is inset 2 px on each side: at 50% in a cell 100 px wide and 20 px
                    // high it is 46 x 16 px, starting at (X+2, Y+2).
                    g.FillRectangle(backColorBrush, cellBounds.X + 2, cellBounds.Y + 2,
                        Convert.ToInt32((percentage * cellBounds.Width)) - 4, cellBounds.Height - 4);
                    g.DrawString(String.Format("{0} {1}%", displayText, progress),
                        cellStyle.Font, gridBrush, cellBounds, _stringFormat);
                } else {
                    // no progress to show, so only draw the text (in the selection color on the current row)
                    if (this.DataGridView.CurrentRow?.Index == rowIndex) 
                        g.DrawString(displayText, cellStyle.Font, brSelected, cellBounds.X + 6, cellBounds.Y + 2);
                    else
                        g.DrawString(displayText, cellStyle.Font, gridBrush, cellBounds.X + 6, cellBounds.Y + 2);
                }
            }
        }
    }
}
