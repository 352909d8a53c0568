/*
 * Reports stalls of the UI thread's message loop. Every message that passes through
 * PreFilterMessage pushes back a one-shot timer, so the timer fires only after
 * DelayBeforeBreakMsec with no message. When it fires, on a thread-pool thread, it logs through
 * TraceUtil.Timestamp, with the UI thread's call stack if ReportStack is set, and can break into
 * the debugger.
 */
using System.Windows.Forms;
using System.Threading;
using System.Runtime;
using System.Diagnostics;
using TalviRen;

namespace AltaNix {
    // when the UI is deadlocked we can watch for messages to be filtered as a sign we're not hung hard, just trying to update something 
    public class BlockedUIMessageFilter : IMessageFilter {
        // customizable
        public int DelayBeforeBreakMsec = 500;
        public bool ReportStack = true;
        public bool BreakDebugger = false;

        // where there's a convenient place to initialize within the UI constructor
        static BlockedUIMessageFilter _instance = null;
        public static BlockedUIMessageFilter Register() {
            if (_instance == null) {
                _instance = new BlockedUIMessageFilter();
            }
            Application.AddMessageFilter(_instance);
            return(_instance);
        }
        public static void Remove() {
            Application.RemoveMessageFilter(_instance);
        }

        /// <summary>
        /// Captured when the instance is built, so Register must be called on the UI thread for the
        /// reported stack to be that thread's.
        /// </summary>
        Thread _mainThread = Thread.CurrentThread;
        System.Threading.Timer _breakTimer;
        public bool PreFilterMessage(ref Message m) {
            if (_breakTimer == null) {
                _breakTimer = new System.Threading.Timer((state) => {
                    var mainThreadCallStack = ReportStack ? GetStackTrace(_mainThread) : null;
                    if (ReportStack) {
                        TraceUtil.Timestamp($"{DelayBeforeBreakMsec} msec without a GUI update. Main thread call stack: {mainThreadCallStack}"); 
                    } else {
                        TraceUtil.Timestamp($"{DelayBeforeBreakMsec} msec without a GUI update."); 
                    }
                    if (BreakDebugger) {
                       Debugger.Break();
                    }
                });
            }
            // A period of -1 makes the timer one-shot, and each message restarts the countdown:
            // with 500, messages arriving 499 msec apart never trigger a report.
            _breakTimer.Change(DelayBeforeBreakMsec, -1);
            // Returning false lets every message continue to its normal handling.
            return false;
        }

        StackTrace GetStackTrace(Thread targetThread) {
            StackTrace stackTrace = null;
            // The other thread's stack is taken while it is suspended. Resume runs in finally, so
            // a failed capture still releases the thread, and a failed Resume discards the result
            // as null.
            targetThread.Suspend();
            try {
                try {
                    stackTrace = new StackTrace(targetThread, true);
                } catch {
                }
            }
            finally {
                try {
                    targetThread.Resume();
                }
                catch {
                    stackTrace = null;
                }
            }
            return stackTrace;
        }
    }
}
