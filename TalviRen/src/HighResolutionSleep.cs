/*
 * Sleeps and sets the system timer more finely than Thread.Sleep allows, through ntdll and winmm
 * calls on Windows. On other platforms it falls back to Thread.Sleep, zeros or a message. Every
 * public member except SetTimerResolution100Nsec branches on the cached isWindows flag. Delay and
 * resolution values passed to ntdll are in 100-nanosecond units.
 */
using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace TalviRen
{
    public class HighResolutionSleep
    {
        // For Windows-only methods
        [DllImport("ntdll.dll")]
        private static extern int NtDelayExecution(bool Alertable, ref long DelayInterval);
        [DllImport("ntdll.dll")]
        private static extern int ZwSetTimerResolution(uint RequestedResolution, bool Set, out uint ActualResolution);
        [DllImport("ntdll.dll")]
        private static extern int NtQueryTimerResolution(out uint MinimumResolution, out uint MaximumResolution, out uint ActualResolution);

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint timeBeginPeriod(uint uMilliseconds);
        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint timeEndPeriod(uint uMilliseconds);

        /// <summary>
        /// Read once when the class is initialised, so no call queries the platform again.
        /// </summary>
        private static bool isWindows = Platform.IsWindows;

        /// <summary>
        /// Returns the winmm result, or 0 when not on Windows; a period begun here is meant to be
        /// ended with TimeEndPeriod using the same value.
        /// </summary>
        public static uint TimeBeginPeriod(uint milliseconds)
        {
            if (isWindows)
            {
                return timeBeginPeriod(milliseconds);
            }
            return 0;
        }

        public static uint TimeEndPeriod(uint milliseconds)
        {
            if (isWindows)
            {
                return timeEndPeriod(milliseconds);
            }
            return 0;
        }

        public static void SleepMsec(int milliseconds)
        {
            // Convert to the format required by NtDelayExecution
            if (isWindows)
            {
                // A negative value means a relative delay in 100-ns units, so 5 ms gives -10000 *
                // 5 = -50000.
                long delayIntervalNeg100Nanosec = -10000 * milliseconds;
                NtDelayExecution(false, ref delayIntervalNeg100Nanosec);
            }
            else
            {
                Thread.Sleep(milliseconds);
            }
        }

        public static void SleepUsec(long microseconds)
        {
            if (isWindows)
            {
                // Each microsecond is ten 100-ns units, so 250 µs becomes -2500.
                long delayIntervalNeg100Nanosec = -10 * microseconds;
                NtDelayExecution(false, ref delayIntervalNeg100Nanosec);
            }
            else
            {
                // Integer division truncates to whole milliseconds: 1500 µs sleeps 1 ms, and
                // anything under 1000 µs sleeps 0.
                Thread.Sleep((int)(microseconds / 1000));
            }
        }

        public static void GetTimerResolution(out uint MinimumResolution, out uint MaximumResolution, out uint ActualResolution)
        {
            if (isWindows)
            {
                NtQueryTimerResolution(out MinimumResolution, out MaximumResolution, out ActualResolution);
            }
            else
            {
                MinimumResolution = 0;
                MaximumResolution = 0;
                ActualResolution = 0;
            }
        }

        public static string GetTimerResolutionInfo()
        {
            if (isWindows)
            {
                uint MinimumResolution, MaximumResolution, ActualResolution;
                NtQueryTimerResolution(out MinimumResolution, out MaximumResolution, out ActualResolution);

                // Dividing 100-ns units by 10000 gives milliseconds; for example, 5000 is shown as
                // 0.50 msec.
                var ms_min = MinimumResolution / 10000.0;
                var ms_max = MaximumResolution / 10000.0;
                var ms_actual = ActualResolution / 10000.0;

                var sb = new System.Text.StringBuilder();
                sb.AppendLine($"Min resolution: {MinimumResolution} ({ms_min:0.00} msec)");
                sb.AppendLine($"Current resolution: {ActualResolution} ({ms_actual:0.00} msec)");
                sb.AppendLine($"Max resolution: {MaximumResolution} ({ms_max:0.00} msec)");

                return (sb.ToString());
            }
            else
            {
                return "Timer resolution info not available on this platform";
            }
        }

        /// <summary>
        /// Set is true, so the resolution is requested rather than released. It returns the ntdll
        /// status, and actualResolution100NS receives the resolution granted in 100-ns units.
        /// </summary>
        public static int SetTimerResolution100Nsec(uint resolution100NS, out uint actualResolution100NS)
        {
            return ZwSetTimerResolution(resolution100NS, true, out actualResolution100NS);
        }
    }
}
