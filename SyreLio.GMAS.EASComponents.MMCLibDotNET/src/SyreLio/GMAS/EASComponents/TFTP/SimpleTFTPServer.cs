using System;
using System.Diagnostics;
using System.Threading;
using System.IO;
using System.ComponentModel;
using System.Net.NetworkInformation;

namespace SyreLio.GMAS.EASComponents.TFTP
{
    /// <summary>
    /// Holds the status of current operation (upload or download).
    /// </summary>
    public class TFTP_OperationStatus
    {
        /// <summary>
        /// Holds the operation file.
        /// </summary>
        public string File;

        /// <summary>
        /// Holds the peer name that the server is communate with it.
        /// </summary>
        public string Peer;

        /// <summary>
        /// Holds the progress percent of operation (0 - 100).
        /// </summary>
        public int Percent;

        /// <summary>
        /// Holds the status of operation (Started | Done | Cancel | Failed).
        /// </summary>
        public string Status;

        /// <summary>
        /// Holds the error message of operation (if failed).
        /// </summary>
        public string Error;

        public TFTP_OperationStatus() { }

        public TFTP_OperationStatus(string status) { Status = status; }
    }

    /// <summary>
    /// Helps as a simple TFTP server that let starting/stopping a TFTP server
    /// </summary>
    public class SimpleTFTPServer : IDisposable
    {
        /// <summary>
        /// Holds the TFTP object that it uses to communication.
        /// </summary>
        private TFTPServer servTFTP;

        /// <summary>
        /// Holds if the SimpleTFTPServer is disposed?
        /// </summary>
        bool _disposed;

        private readonly object _locker = new object();

        /// <summary>
        /// Holds the thread that let monitoring the TFTP server.
        /// </summary>
        private BackgroundWorker _bw;

        /// <summary>
        /// Holds the current status of TFTP server.
        /// </summary>
        TFTP_ServerStatus _status;

        /// <summary>
        /// Gets the current status of TFTP server.
        /// </summary>
        public TFTP_ServerStatus Status
        {
            get { return _status; }
        }

        /// <summary>
        /// Holds if the monitoring thread is enabled?
        /// </summary>
        bool _statusWatchEnabled;

        /// <summary>
        /// Gets if the SimpleTFTPServer is disposed?
        /// </summary>
        public bool Disposed
        {
            get
            {
                lock (_locker)
                {
                    return _disposed;
                }
            }
        }

        /// <summary>
        /// Represents the constructor of TFTP server object.
        /// </summary>
        /// <param name="root">tftp root directory to do operations on it.</param>
        public SimpleTFTPServer(string root)
        {
            _disposed = false;

            _status = TFTP_ServerStatus.NotReady;

            if (Directory.Exists(root))
            {
                servTFTP = new TFTPServer();
                // The constructor only sets Ready when the root directory exists; otherwise
                // servTFTP stays null and every later start or root change returns false.
                if (servTFTP != null)
                {
                    servTFTP.SetRootDir(root);
                    _status = TFTP_ServerStatus.Ready;
                }

                _statusWatchEnabled = false;
            }
        }

        /// <summary>
        /// Sets the operation root directory.
        /// </summary>
        /// <param name="root">the operation directory to set.</param>
        /// <returns>true if operation was done successfully.</returns>
        public bool SetRootDirectory(string root)
        {
            if (servTFTP == null)
                return false;

            if (_status != TFTP_ServerStatus.Ready)
                return false;

            if (!Directory.Exists(root))
                return false;

            // The status drops to NotReady while the root changes so StartServer refuses to start
            // in between.
            _status = TFTP_ServerStatus.NotReady;

            servTFTP.SetRootDir(root);

            _status = TFTP_ServerStatus.Ready;

            return true;
        }

        /// <summary>
        /// Start the TFTP server on a specified ip
        /// </summary>
        /// <param name="hostIP">the host ip address to bind TFTP server to it.</param>
        /// <returns>true if operation was done successfully.</returns>
        public bool StartServer(string hostIP)
        {
            string error;
            return StartServer(hostIP, out error);
        }

        /// <summary>
        /// Start the TFTP server on a specified ip
        /// </summary>
        /// <param name="hostIP">the host ip address to bind TFTP server to it.</param>
        /// <param name="error">the error if any fails.</param>
        /// <returns>true if operation was done successfully.</returns>
        public bool StartServer(string hostIP, out string error)
        {
            // Only a Ready server can start, so a second call while the watcher runs fails rather
            // than starting a second worker.
            if (servTFTP == null || Status != TFTP_ServerStatus.Ready)
            {
                error = "TFTP Server is not ready";
                return false;
            }

            try
            {
                servTFTP.Start(hostIP);
            }
            catch (Exception e)
            {
                error = e.Message;
                return false;
            }

            _bw = new BackgroundWorker();
            _bw.DoWork += new DoWorkEventHandler(_bw_DoWork);
            _bw.ProgressChanged += new ProgressChangedEventHandler(_bw_ProgressEvent);
            _bw.WorkerReportsProgress = true;

            // The flag must be set before RunWorkerAsync, or the worker loop would exit at once.
            _statusWatchEnabled = true;

            _bw.RunWorkerAsync();

            error = string.Empty;
            return true;
        }

        private void _bw_DoWork(object sender, DoWorkEventArgs e)
        {
            if (servTFTP == null)
                return;

            // Started is set on the worker thread, so Status may still read Ready right after
            // StartServer returns.
            _status = TFTP_ServerStatus.Started;

            while (_statusWatchEnabled)
            {
                int logsCount;

                servTFTP.GetTransfersNumber(out logsCount);

                if (logsCount == 0)
                {
                    // With no transfers the loop polls every 10 ms until the watch flag is
                    // cleared.
                    Thread.Sleep(10);
                    continue;
                }

                // The flag is checked per item as well, so a stop request ends the pass mid-list
                // instead of after all transfers.
                for (ushort index = 0; index < logsCount && _statusWatchEnabled; index++)
                {
                    string file, PeerName, status, error, progress;
                    long percent, size;

                    try
                    {
                        servTFTP.GetTransferStatus(index, out file, out PeerName, out status, out percent, out size, out progress, out error);
                    }
                    catch (NullReferenceException excp)
                    {
                        Trace.WriteLine(excp.Message);
                        // A NullReferenceException abandons the rest of this pass; the outer loop
                        // polls again.
                        break;
                    }

                    if (OperationCallback != null && Status == TFTP_ServerStatus.Started)
                    {
                        TFTP_OperationStatus logStatus = new TFTP_OperationStatus();

                        logStatus.File = file;
                        logStatus.Peer = PeerName;
                        logStatus.Percent = (int)percent;
                        logStatus.Status = status;
                        // The error text is passed on only when the status is "Failed", compared
                        // case-insensitively; otherwise it is empty.
                        logStatus.Error = string.Compare(status, "Failed", StringComparison.InvariantCultureIgnoreCase) == 0 ? error : "";

                        // ReportProgress hands the status to the ProgressChanged handler, which
                        // runs on the creating thread's synchronization context when one exists.
                        _bw.ReportProgress((int)percent, logStatus);
                    }

                    // Pausing 50 ms per transfer keeps reporting from flooding subscribers.
                    Thread.Sleep(50);
                }
            }

            // Reset to Ready only after the loop ends; StopWorkThread waits on this change.
            _status = TFTP_ServerStatus.Ready;
        }

        /// <summary>
        /// Let monitoring the operations on TFTP server.
        /// </summary>
        public event SimpleTFTPOperationCallback OperationCallback;

        private void _bw_ProgressEvent(object sender, ProgressChangedEventArgs e)
        {
            if (OperationCallback != null)
            {
                // UserState is always the TFTP_OperationStatus built in the worker loop.
                OperationCallback(e.UserState as TFTP_OperationStatus);
            }
        }

        /// <summary>
        /// Stop the TFTP server.
        /// </summary>
        /// <returns>true if tftp server stopped successfully.</returns>
        public bool StopServer()
        {
            lock (_locker)
            {
                if (_disposed)
                    return false;

                // The worker is stopped before the server so it no longer queries transfer status
                // on a server being stopped.
                StopWorkThread();

                // StopTFTP clears servTFTP, so after a stop the object cannot be started again.
                StopTFTP();
            }

            return true;
        }

        /// <summary>
        /// Let free the allocated resources.
        /// </summary>
        public void Dispose()
        {
            lock (_locker)
            {
                if (!_disposed)
                {
                    // Subscribers are removed first so no progress report reaches them while
                    // shutting down.
                    ClearCallback();
                    StopWorkThread();
                    StopTFTP();
                    _disposed = true;
                }
            }
        }

        private void ClearCallback()
        {
            if (OperationCallback != null)
            {
                Delegate[] li = OperationCallback.GetInvocationList();
                foreach (Delegate d in li)
                {
                    OperationCallback -= (SimpleTFTPOperationCallback)d;
                }
                OperationCallback = null;
            }
        }

        private void StopTFTP()
        {
            if (servTFTP != null)
            {
                servTFTP.Stop();
                servTFTP = null;
            }
        }

        private void StopWorkThread()
        {
            _statusWatchEnabled = false;

            if (_bw == null)
                return;

            int num_tries = 0;
            // Waits at most about 49 × 20 ms, roughly one second, for the worker to leave Started.
            while (Status == TFTP_ServerStatus.Started)
            {
                num_tries++;
                if (num_tries == 50)
                {
                    // Disposing the BackgroundWorker does not cancel DoWork; the loop ends only
                    // through the cleared flag.
                    _bw.Dispose();
                    break;
                }

                Thread.Sleep(20);
            }

            _bw = null;
        }
    }
}
