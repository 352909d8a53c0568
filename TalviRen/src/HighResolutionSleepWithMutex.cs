using System;
using System.Runtime.InteropServices;
using System.Threading;

namespace TalviRen
{
    /// <summary>
    /// Blocks the caller on an event that a one-shot multimedia timer signals when it expires.
    /// </summary>
    public class HighResolutionSleepWithMutex
    {
        private delegate void TimerCallback(uint id, uint msg, IntPtr user, IntPtr dw1, IntPtr dw2);

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint timeSetEvent(int delay, int resolution, TimerCallback handler, IntPtr user, int eventType);

        [DllImport("winmm.dll", SetLastError = true)]
        private static extern uint timeKillEvent(uint id);

        private const int TIME_ONESHOT = 0;

        private AutoResetEvent timerExpiredEvent = new AutoResetEvent(false);

        public void Wait(int timeoutMsec)
        {
            // The delegate is held in a local and kept alive until the timer is killed, before
            // the method exits.
            TimerCallback callback = new TimerCallback(TimerProc);
            uint timerId = timeSetEvent(timeoutMsec, TIME_ONESHOT, callback, IntPtr.Zero, 0);
            // Waits with no timeout once the timer is set; if timeSetEvent fails and returns 0 the
            // caller sleeps for the interval instead.
            if (timerId == 0)
            {
                Thread.Sleep(timeoutMsec);
                return;
            }
            timerExpiredEvent.WaitOne();
            timeKillEvent(timerId);
            GC.KeepAlive(callback);
        }

        private void TimerProc(uint id, uint msg, IntPtr user, IntPtr dw1, IntPtr dw2)
        {
            timerExpiredEvent.Set();
        }
    }
}
