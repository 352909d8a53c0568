using System;
using System.Windows.Forms;

namespace VelriNor
{
    /// <summary>
    /// Entry point that either forwards a command or runs the single instance.
    /// </summary>
    static class Program
    {
        /// <summary>
        /// Windows Forms needs a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        private static int Main(string[] args)
        {
            //check for command line args
            //only if so send them to other instance of VelriNor
            //or start an instance with those args.
            //otherwise allow for only one instance of VelriNor
            if (args.Length > 0)
            {
                //first ensure velrinor is running
                TalviRen.ProcessUtils.StartProgram(TalviRen.Paths.CurrentExecutableFilePath);
                //send command to other instance
                var result = AppTcpClient.SendCommand(args[0]);
                // The exit code is whatever AppTcpClient.SendCommand returns, so scripts can check
                // it; only args[0] is sent and any further arguments are ignored.
                return result;
            }

            // only allow an instance of the app to run
            var singleInstanceApp = new TalviRen.SingleInstanceApp("VelriNorSingleInstanceMutex");
            //if another instance of the app is already running
            singleInstanceApp.AppAlreadyRunning += () =>
            {
                //bring the other instance to the foreground
                if (!TalviRen.SingleInstanceApp.ShowOtherInstance())
                    MessageBox.Show("Another copy of VelriNor is already running",
                                  "VelriNor already running", MessageBoxButtons.OK,
                    MessageBoxIcon.Asterisk);
            };
            //otherwise start the application
            singleInstanceApp.RunApp += () =>
            {
                Application.EnableVisualStyles();
                // This must come before any window is created, so it stays ahead of the main form
                // being built.
                Application.SetCompatibleTextRenderingDefault(false);
                AltaNix.GuiUtil.SetDefaultFormIcon();
                Application.Run(new ShutterControlMainForm());
            };
            // Run decides which handler fires, so both must be attached before this call;
            // attaching one afterwards would leave that case doing nothing.
            singleInstanceApp.Run();
            return 0;
        }
    }
}
