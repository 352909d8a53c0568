using System;
using System.Windows.Forms;
using TalviRen;

namespace AutoTuner
{
	static class Program
	{
		/// <summary>
		/// One copy at a time (FENREFEN starts it after releasing the mount); a second start brings
		/// the first to the front.
		/// </summary>
		[STAThread]
		static void Main()
		{
			var singleInstanceApp = new SingleInstanceApp(SingleInstanceAppIds.AutoTuner);
			singleInstanceApp.AppAlreadyRunning += () =>
			{
				if (!SingleInstanceApp.ShowOtherInstance())
					MessageBox.Show("Another copy of AutoTuner is already running", "AutoTuner already running", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
			};
			singleInstanceApp.RunApp += () =>
			{
				Application.EnableVisualStyles();
				Application.SetCompatibleTextRenderingDefault(false);
				AltaNix.GuiUtil.SetDefaultFormIcon();
				Application.Run(new AutoTunerMainForm());
			};
			singleInstanceApp.Run();
		}
	}
}
