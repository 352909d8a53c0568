/*
 * Runs one background worker thread that owns the communication session with the mount. Callers
 * never touch that session directly: Connect, Disconnect and ShutdownThread only place small
 * command objects on a thread-safe queue, and the worker loop takes them off and acts on them one
 * at a time. StartThread must be called first, or queued commands are never carried out. The
 * connection flag lives in a shared status object guarded by a lock, and GetStatus hands out
 * copies of it. Any exception that escapes the loop is stored, raised through ExceptionOccurred,
 * and ends the thread.
 */
using TalviRen;
using TalviRen.CymeRa;
using System;
using System.Threading;

namespace FENREFEN
{
    class CymeRaMountService
    {
        #region Private Variables
        /// <summary>
        /// Only ThreadLoop and the Do methods running under it touch the session and this thread,
        /// so the session needs no lock of its own.
        /// </summary>
        private Thread                          _thread;
        /// <summary>
        /// This lock guards the stored exception and the status writes in DoConnect. Those writes
        /// happen on the worker thread while other threads read.
        /// </summary>
        private object                          _locker;
        private ThreadSafeQueue<object>         _commandQueue;
        private Exception                       _unhandledException = null;
        private CymeRaCommSession               _cymera;
        private CymeRaMountStatus               _mountStatus;
        #endregion

        #region Public Properties and Events
        public bool IsThreadRunning { get; private set; }
        public Exception UnhandledException
        {
            get
            {
                lock (_locker)
                    return _unhandledException;
            }

            private set
            {
                lock (_locker)
                    _unhandledException = value;
            }
        }

        /// <summary>
        /// Handlers run on the worker thread, just before it ends, not on the thread that started
        /// it.
        /// </summary>
        public event Action<Exception> ExceptionOccurred;
        #endregion

        #region Constructor
        public CymeRaMountService()
        {
            _locker = new object();
            _commandQueue = new ThreadSafeQueue<object>();
            _mountStatus = new CymeRaMountStatus();
        }
        #endregion

        #region Public Methods
        public void StartThread()
        {
            _thread = new Thread(this.ThreadLoopWrapper);
            _thread.IsBackground = true;
            // Set before Start, so a caller checking IsThreadRunning right after StartThread
            // already sees true.
            this.IsThreadRunning = true;
            _thread.Start();
        }

        public void ShutdownThread()
        {
            // Returns at once without waiting. The loop stops only when it reaches this command,
            // and it does not disconnect an open session.
            _commandQueue.Enqueue(new ShutdownCommand());
        }

        // Getters
        public CymeRaMountStatus GetStatus()
        {
            // Returns a copy so callers can't change the shared status behind the worker's back.
            return _mountStatus.Clone();
        }

        // Upper Level Commands
        public void Connect(string portName)
        {
            _commandQueue.Enqueue(new ConnectCommand(portName));
        }

        public void Disconnect()
        {
            _commandQueue.Enqueue(new DisconnectCommand());
        }
        #endregion

        #region Thread Code
        protected void ThreadLoopWrapper()
        {
            try
            {
                ThreadLoop();
            }
            catch (Exception ex)
            {
                this.UnhandledException = ex;
                ExceptionOccurred?.Invoke(ex);
            }
            finally
            {
                // Cleared whether the loop ended through ShutdownCommand or through an exception.
                this.IsThreadRunning = false;
            }
        }
        
        protected void ThreadLoop()
        {
            while (true)
            {
                // Check for new commands
                object cmd;
                // Dequeue reports whether a command was obtained. When none was, the loop simply
                // asks again.
                bool haveCmd = _commandQueue.Dequeue(1, out cmd);
                if (haveCmd)
                {
                    // Each command is recognised by its runtime type. Any object that matches none
                    // of these types is dropped without effect.
                    if (cmd is ShutdownCommand)
                        break;
                    if (cmd is ConnectCommand)
                        DoConnect(((ConnectCommand)cmd).PortName);
                    if (cmd is DisconnectCommand)
                        DoDisconnect();
                }
            }
        }

        private void DoConnect(string portName)
        {
            // A second Connect while a session exists is ignored, even if it names a different
            // port.
            if (_cymera != null)
                return;

            try
            {
                _cymera = new CymeRaCommSession(portName);
                _cymera.EstablishSession();

                lock (_locker)
                    _mountStatus.IsConnected = true;
            }
            catch (System.Exception)
            {
                // The session may have been created before EstablishSession failed. It is released
                // here and reset to null so a later Connect can try again. The failure is not
                // rethrown; callers only see IsConnected stay false.
                if (_cymera != null)
                {
                    try { _cymera.Dispose(); }
                    catch (System.Exception) { }
                    _cymera = null;
                }

                lock (_locker)
                    _mountStatus.IsConnected = false;
            }
        }

        private void DoDisconnect()
        {
            if (_cymera == null)
                return;

            try
            {
                // If this throws, the finally block still clears the session and the flag. The
                // exception then leaves ThreadLoop, and the wrapper ends the thread.
                _cymera.ExitAcsMode();
                _cymera.Dispose();
            }
            finally
            {
                _cymera = null;
                _mountStatus.IsConnected = false;
            }

        }
        #endregion

        #region Thread Commands
        /// <summary>
        /// Private marker types for the queue. Only ConnectCommand carries data: the port name for
        /// the new session.
        /// </summary>
        private class ConnectCommand
        {
            public readonly string PortName;
            public ConnectCommand(string portName) { this.PortName = portName; }
        }

        private class DisconnectCommand
        {
            public DisconnectCommand() { }
        }

        private class ShutdownCommand
        {
            public ShutdownCommand() { }
        }
        #endregion
    }
}
