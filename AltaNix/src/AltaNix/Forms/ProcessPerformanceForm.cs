/*
 * Samples statistics of the running process into a two-column list. Processor use is derived from
 * the change in total processor time between two consecutive samples, so each sample's time and
 * processor total are kept for the next.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace AltaNix.Forms
{
	/// <summary>
	/// Shows this process's statistics (processor use, memory, threads, garbage collections),
	/// refreshed every second while the window is visible.
	/// </summary>
	public class ProcessPerformanceForm : SingleInstanceForm
	{
		private readonly ListView _list;
		private readonly Timer _timer;
		private TimeSpan _lastProcessorTime;
		private DateTime _lastSampleUtc;

		public ProcessPerformanceForm()
		{
			Text = "Process performance";
			Size = new Size(360, 330);
			_list = new ListView { Dock = DockStyle.Fill, View = View.Details, FullRowSelect = true };
			_list.Columns.Add("Statistic", 170);
			_list.Columns.Add("Value", 150);
			Controls.Add(_list);
			_timer = new Timer { Interval = 1000 };
			_timer.Tick += (s, e) => RefreshStatistics();
			VisibleChanged += (s, e) =>
			{
				// The timer runs only while the form is shown, and a sample is taken at once on
				// showing instead of after the first second.
				_timer.Enabled = Visible;
				if (Visible) RefreshStatistics();
			};
		}

		public void RefreshStatistics()
		{
			var process = Process.GetCurrentProcess();
			var now = DateTime.UtcNow;
			double cpuPercent = 0;
			// With no previous sample, the first reading shows 0.
			if (_lastSampleUtc != default(DateTime))
			{
				// Processor time over elapsed time, shared across all processors: 500 ms of
				// processor time in 1000 ms on 4 processors gives 12.5 %.
				cpuPercent = 100.0 * (process.TotalProcessorTime - _lastProcessorTime).TotalMilliseconds
					/ (now - _lastSampleUtc).TotalMilliseconds / Environment.ProcessorCount;
			}
			_lastProcessorTime = process.TotalProcessorTime;
			_lastSampleUtc = now;

			_list.BeginUpdate();
			_list.Items.Clear();
			AddRow("Processor use", cpuPercent.ToString("0.0") + " %");
			AddRow("Processor time", process.TotalProcessorTime.ToString(@"hh\:mm\:ss"));
			AddRow("Running for", (DateTime.Now - process.StartTime).ToString(@"d\.hh\:mm\:ss"));
			AddRow("Working set", Megabytes(process.WorkingSet64));
			AddRow("Private memory", Megabytes(process.PrivateMemorySize64));
			// false reads the managed heap size without forcing a collection.
			AddRow("Managed heap", Megabytes(GC.GetTotalMemory(false)));
			AddRow("Threads", process.Threads.Count.ToString());
			AddRow("Handles", process.HandleCount.ToString());
			for (int generation = 0; generation <= GC.MaxGeneration; generation++)
			{
				AddRow("Gen " + generation + " collections", GC.CollectionCount(generation).ToString());
			}
			_list.EndUpdate();
		}

		private void AddRow(string name, string value)
		{
			_list.Items.Add(new ListViewItem(new[] { name, value }));
		}

		private static string Megabytes(long bytes)
		{
			// Binary megabytes: 52428800 bytes gives "50.0 MB".
			return (bytes / (1024.0 * 1024.0)).ToString("0.0") + " MB";
		}
	}
}
