/*
 * Base for device services that run their communication on a dedicated background thread. It
 * exposes connect and disconnect, and reports loop timing and exceptions to listeners.
 */
using TalviRen.Maths;
using System;
using System.Threading;

namespace FENREFEN.Services
{
    abstract class ServiceBase
    {
        public event Action<Exception> ExceptionOccurred;
        protected void StartCommLoop()
        {
            // A background thread does not keep the process alive at exit, and the type-based name
            // identifies each service's loop in a debugger.
            Thread mainLoop = new Thread(CommLoop);
            mainLoop.Name = GetType().Name + "MainLoop";
            mainLoop.IsBackground = true;
            mainLoop.Start();
        }
        public abstract bool IsConnected { get; }
        public abstract void Connect();
        public abstract void Disconnect();
        protected abstract void CommLoop();

        public ServiceBase()
        {
            // Loop timing statistics use a ten-second window. The CommLoopTime properties have
            // protected setters for derived services to fill.
            CommLoopMsecStats = new RollingStatsCalculator()
            {
                MaxAgeSeconds = 10
            };
        }
        protected RollingStatsCalculator CommLoopMsecStats { get; set; }
        public double CommLoopTimeMsec { get; protected set; }
        public double CommLoopTimeMeanMsec { get; protected set; }
        public double CommLoopTimeStdDevMsec { get; protected set; }
        public double CommLoopTimeNumSamples { get; protected set; }

        protected virtual void OnExceptionOccurred(Exception ex)
        {
            ExceptionOccurred?.Invoke(ex);
        }
    }
}
