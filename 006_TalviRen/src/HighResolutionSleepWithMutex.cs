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
            // The delegate is created inline and kept alive only by this frame until WaitOne
            // returns; the timer is killed before the method exits.
            uint timerId = timeSetEvent(timeoutMsec, TIME_ONESHOT, new TimerCallback(TimerProc), IntPtr.Zero, 0);
            // Waits with no timeout, so if timeSetEvent fails and returns 0 nothing ever sets the
            // event.
            timerExpiredEvent.WaitOne();
            timeKillEvent(timerId);
        }

        private void TimerProc(uint id, uint msg, IntPtr user, IntPtr dw1, IntPtr dw2)
        {
            timerExpiredEvent.Set();
        }
    }
}
