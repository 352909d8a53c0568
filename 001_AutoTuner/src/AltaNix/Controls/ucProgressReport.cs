using System.Drawing;
using System.Windows.Forms;
using TalviRen.Scripting;

namespace AltaNix.Controls
{
	/// <summary>
	/// One step of a progress report: a title, a detail line, a progress bar and a colour for its
	/// state. Its caller is AutoTuner; it belongs in 007 (AltaNix.Controls), where nothing has it yet.
	/// </summary>
	public class ucProgressReportItem : UserControl
	{
		private readonly Label _top = new Label { Location = new Point(4, 2), AutoSize = true, Font = new Font(SystemFonts.DefaultFont, FontStyle.Bold) };
		private readonly Label _detail = new Label { Location = new Point(4, 18), AutoSize = true };
		private readonly ProgressBar _bar = new ProgressBar { Location = new Point(4, 34), Height = 8, Visible = false };
		private ProgressReportItemState _state;

		public ucProgressReportItem()
		{
			Size = new Size(276, 46);
			Controls.AddRange(new Control[] { _top, _detail, _bar });
			Resize += (s, e) => _bar.Width = Width - 8;
		}

		public string TopText { get => _top.Text; set => _top.Text = value; }
		public string DetailText { get => _detail.Text; set => _detail.Text = value; }
		public int ProgressPercent { get => _bar.Value; set => _bar.Value = value; }
		public bool ShowProgress { get => _bar.Visible; set => _bar.Visible = value; }

		public bool ProgressIsIndeterminate
		{
			get => _bar.Style == ProgressBarStyle.Marquee;
			set => _bar.Style = value ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous;
		}

		public ProgressReportItemState ProgressState
		{
			get => _state;
			set {
				_state = value;
				_top.ForeColor = value == ProgressReportItemState.Failed ? Color.Red :
					value == ProgressReportItemState.Succeeded ? Color.Green :
					value == ProgressReportItemState.Active ? Color.Blue : ForeColor;
			}
		}

		/// <summary>The report step shown; setting it copies its name, detail and state.</summary>
		public ProgressReport.Item ProgressReportItem
		{
			get => _item;
			set {
				_item = value;
				if (value == null) return;
				TopText = value.Name;
				DetailText = value.DetailText;
				ProgressState = value.State;
			}
		}
		private ProgressReport.Item _item;
	}

	/// <summary>Shows every step of a ProgressReport as a ucProgressReportItem, one under the other.</summary>
	public class ucProgressReport : UserControl
	{
		public ProgressReport ProgressReport { get; set; }

		/// <summary>Makes one item control per report step and copies the steps' current text and state.</summary>
		public void RefreshProgressReport()
		{
			int count = ProgressReport?.Items.Count ?? 0;
			SuspendLayout();
			while (Controls.Count > count) Controls.RemoveAt(Controls.Count - 1);
			for (int i = 0; i < count; i++) {
				if (i >= Controls.Count) {
					Controls.Add(new ucProgressReportItem { Location = new Point(0, i * 46 + AutoScrollPosition.Y), Width = ClientSize.Width - 20 });
				}
				((ucProgressReportItem)Controls[i]).ProgressReportItem = ProgressReport.Items[i];
			}
			ResumeLayout();
		}
	}
}
