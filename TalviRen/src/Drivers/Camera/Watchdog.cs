/*
 * Runs onTimeout on a thread-pool task once the timeout elapses, unless Stop or Dispose cancels
 * the delay first. The cancellation exception is swallowed, and cancelling after the callback has
 * started has no effect.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalviRen.Drivers.Camera
{
    // Dispose() watchdog when action - used for driver performance/timeouts diagnostics
    internal class Watchdog : IDisposable
    {
        private readonly Task _task;
        private readonly CancellationTokenSource _cts = new CancellationTokenSource();

        public Watchdog(TimeSpan timeout, Action onTimeout)
        {
            _task = Task.Run(async () =>
            {
                try
                {
                    await Task.Delay(timeout, _cts.Token);
                    onTimeout?.Invoke();
                }
                catch (TaskCanceledException) { }
            });
        }

        public void Stop() => _cts.Cancel();

        public void Dispose()
        {
            _cts.Cancel();
        }
    }
}
