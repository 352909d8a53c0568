using System;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using NLog;
using TalviRen;

namespace FENREFEN
{
    /// <summary>
    /// Entry point: FENREFEN.exe [-instance N] [-headless]
    /// One copy runs per instance number; instance N listens on HTTP port 8220+N and TCP port
    /// 9220+N. -headless runs Core.Startup and the console control loop instead of the main window.
    /// </summary>
    static partial class Program
    {
        static Logger _log = LogManager.GetLogger("Program");

        public static int InstanceNumber { get; private set; } = 0;

        public static bool IsHeadless { get; private set; } = false;

        [STAThread]
        static int Main(string[] args)
        {
            int instanceArg = Array.IndexOf(args, "-instance");
            if (instanceArg >= 0 && instanceArg + 1 < args.Length)
            {
                InstanceNumber = int.Parse(args[instanceArg + 1]);
            }
            IsHeadless = args.Contains("-headless");

            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += (sender, e) => HandleUnhandledException(e.Exception);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => HandleUnhandledException(e.ExceptionObject as Exception);

            using (var mutex = new Mutex(true, SingleInstanceAppIds.FENREFEN + "_" + InstanceNumber, out bool isOnlyInstance))
            {
                if (!isOnlyInstance)
                {
                    Console.Error.WriteLine("FENREFEN instance " + InstanceNumber + " is already running");
                    return 1;
                }

                if (IsHeadless)
                {
                    Core.Startup();
                    Core.ConsoleMainLoop();
                }
                else
                {
                    Application.EnableVisualStyles();
                    Application.SetCompatibleTextRenderingDefault(false);
                    RunMainForm();
                }
            }
            return 0;
        }

        /// <summary>
        /// Runs the main window (Program.Gui.cs).
        /// </summary>
        static partial void RunMainForm();

        /// <summary>
        /// Logs every exception that escapes the UI thread or another thread. The message box is
        /// skipped for UniqueExceptionForTestingErrorHandlers (thrown from the debug menu), so the
        /// handlers can be tested unattended.
        /// </summary>
        static void HandleUnhandledException(Exception ex)
        {
            _log.Error(ex, "Unhandled exception");
            if (ex is UniqueExceptionForTestingErrorHandlers || IsHeadless)
            {
                Console.Error.WriteLine("Unhandled exception: " + ex);
                return;
            }
            MessageBox.Show("An unexpected error occurred:\n\n" + ex, "FENREFEN error", MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
