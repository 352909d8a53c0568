/*
 * Parses typed lines of the form "column index, offset" into a dictionary and raises
 * XOffsetsApplied with it. Anything after a '#' is ignored. "Get column names" fills the box with
 * one commented template line per entry in ColumnNames, which the caller must fill beforehand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using TalviRen;
using AltaNix;

namespace AltaNix.DataAnalyzer
{
    public partial class CustomXOffsetForm : SingleInstanceForm
    {
        private TextBox textBoxOffsets;
        private Button buttonApply;
        private Button buttonGetColumns;

        /// <summary>
        /// The list itself cannot be replaced, but callers add names to it.
        /// </summary>
        public List<string> ColumnNames { get; } = new List<string>();

        public CustomXOffsetForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Raised only when every line parses. Any failure shows the exception message instead, and
        /// no offsets are applied.
        /// </summary>
        public event Action<Dictionary<int, double>> XOffsetsApplied;

        private void buttonApply_Click(object sender, EventArgs e)
        {
            var offsets = new Dictionary<int, double>();
            try
            {
                var lines = textBoxOffsets.Lines;
                foreach (var line in lines)
                {
                    // Splits at the first '#' only, so "3, 1.5 # flux" keeps "3, 1.5".
                    var comment = line.Split(new[] { '#' }, 2);
                    var lineNoComment = comment[0].Trim();
                    if(lineNoComment.Length == 0)
                    { 
                        continue;
                    }
                    // Extra fields are ignored. A line without a comma throws when parts[1] is
                    // read, and the catch below shows the error.
                    var parts = lineNoComment.Split(',');
                    var yColumnIndex = int.Parse(parts[0]);
                    var offset = StringUtil.ParseDoubleStrict(parts[1]);
                    // If a column index is repeated, the later line wins.
                    offsets[yColumnIndex] = offset;
                }
                XOffsetsApplied?.Invoke(offsets);
            }
            catch(Exception ex)
            {
                MessageBox.Show(ex.Message);
            }
        }

        private void buttonGetColumns_Click(object sender, EventArgs e)
        {
            var sb = new StringBuilder();
            for(int i = 0; i < ColumnNames.Count; i++)
            {
                // Each template line starts with '#' and stays a comment until the user deletes
                // that prefix. For example, "# 2, 0 # Flux" becomes "2, 0 # Flux".
                sb.AppendLine($"# {i}, 0 # {ColumnNames[i]}");
            }
            textBoxOffsets.Text = sb.ToString();
        }
    }
}
