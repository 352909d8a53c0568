/*
 * Shows the steps of a ProgressReport as a vertical list of item controls, each showing a step's
 * name, detail text and a state mark. Neither control listens to the report: after its steps or
 * their states change, a caller runs RefreshProgressReport, or RefreshFromItem on one row.
 */
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Scripting;

namespace AltaNix.Controls
{
	/// <summary>
	/// One step of a script: its name, a line of detail, its state (a coloured mark) and, with
	/// ShowProgress, a progress bar.
	/// </summary>
	public class ucProgressReportItem : UserControl
	{
		/// <summary>
		/// Fixed layout: state mark at the left, name, detail 16 pixels below, then the bar. The
		/// 46-pixel item height matches the row spacing the list uses.
		/// </summary>
		private readonly Label _labelState = new Label { Location = new Point(2, 2), Size = new Size(18, 18), TextAlign = ContentAlignment.MiddleCenter };
		private readonly Label _labelTop = new Label { Location = new Point(22, 2), AutoSize = true };
		private readonly Label _labelDetail = new Label { Location = new Point(22, 18), AutoSize = true };
		private readonly ProgressBar _progressBar = new ProgressBar { Location = new Point(22, 34), Size = new Size(200, 8), Visible = false };
		private ProgressReportItemState _progressState;
		private ProgressReport.Item _progressReportItem;

		public ucProgressReportItem()
		{
			_labelTop.Font = new Font(Font, FontStyle.Bold);
			Controls.AddRange(new Control[] { _labelState, _labelTop, _labelDetail, _progressBar });
			Size = new Size(276, 46);
			// Sets the initial grey mark; without it the state label would start empty.
			ProgressState = ProgressReportItemState.Pending;
		}

		public string TopText { get { return _labelTop.Text; } set { _labelTop.Text = value; } }
		public string DetailText { get { return _labelDetail.Text; } set { _labelDetail.Text = value; } }
		/// <summary>
		/// ProgressBar.Value accepts only Minimum to Maximum, 0 to 100 by default, and throws
		/// outside that range.
		/// </summary>
		public int ProgressPercent { get { return _progressBar.Value; } set { _progressBar.Value = value; } }
		public bool ShowProgress { get { return _progressBar.Visible; } set { _progressBar.Visible = value; } }

		public bool ProgressIsIndeterminate
		{
			get { return _progressBar.Style == ProgressBarStyle.Marquee; }
			set { _progressBar.Style = value ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous; }
		}

		public ProgressReportItemState ProgressState
		{
			get { return _progressState; }
			set
			{
				_progressState = value;
				// Any state other than Succeeded, Failed or Active, Pending included, gets the
				// grey circle.
				_labelState.Text = value == ProgressReportItemState.Succeeded ? "✓" : value == ProgressReportItemState.Failed ? "✗" : value == ProgressReportItemState.Active ? "►" : "○";
				_labelState.ForeColor = value == ProgressReportItemState.Succeeded ? Color.Green : value == ProgressReportItemState.Failed ? Color.Red : value == ProgressReportItemState.Active ? Color.DodgerBlue : Color.Gray;
				// Leaving the active state stops a marquee bar.
				if (value != ProgressReportItemState.Active) ProgressIsIndeterminate = false;
			}
		}

		/// <summary>The step shown; RefreshFromItem copies its name, detail and state.</summary>
		public ProgressReport.Item ProgressReportItem
		{
			get { return _progressReportItem; }
			set
			{
				_progressReportItem = value;
				RefreshFromItem();
			}
		}

		public void RefreshFromItem()
		{
			// With no item bound, the labels keep whatever they showed.
			if (_progressReportItem == null) return;
			TopText = _progressReportItem.Name;
			DetailText = _progressReportItem.DetailText;
			ProgressState = _progressReportItem.State;
		}
	}

	/// <summary>
	/// The steps of a ProgressReport, one ucProgressReportItem each, top to bottom.
	/// RefreshProgressReport brings the list up to date with the report.
	/// </summary>
	public class ucProgressReport : UserControl
	{
		private ProgressReport _progressReport;

		public ProgressReport ProgressReport
		{
			get { return _progressReport; }
			set
			{
				_progressReport = value;
				RefreshProgressReport();
			}
		}

		public void RefreshProgressReport()
		{
			// A null report is handled as an empty one, so every row is removed.
			var items = _progressReport?.Items ?? new System.Collections.Generic.List<ProgressReport.Item>();
			// Trailing rows beyond the step count are disposed, which also takes them out of
			// Controls.
			SuspendLayout();
			while (Controls.Count > items.Count) Controls[Controls.Count - 1].Dispose();
			for (int i = 0; i < items.Count; i++)
			{
				// Existing rows are reused by index, and a row is created only when the index
				// reaches the end. AutoScrollPosition.Y is negative when scrolled, so row 3 of a
				// list scrolled by 20 is placed at 118.
				if (i == Controls.Count)
				{
					Controls.Add(new ucProgressReportItem { Location = new Point(0, i * 46 + AutoScrollPosition.Y), Width = ClientSize.Width });
				}
				((ucProgressReportItem)Controls[i]).ProgressReportItem = items[i];
			}
			ResumeLayout();
		}
	}
}
