/*
 * Validates a firmware package, serves it from a local TFTP server, asks the controller to
 * download it, and then follows the controller through its reboot until it reports that the image
 * is loaded. Start runs synchronously through the file checks, the TFTP root access check, the
 * host reachability check and server start-up. It then subscribes TftpCallback to the server's
 * status reports before requesting the download. A Finished report stops the server, closes the
 * connection and hands over to UdpWaitingTask on a background task, which watches UDP messages
 * from the rebooting controller; a Failed report stops the server instead. The asynchronous part
 * reports its outcome through RaiseOnFinish with an Error code.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;

using SyreLio.GMAS.EASComponents.TFTP;
using DraleLix.Common.EASComponents.Utils;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Downloader class for for Platinum Maestro firmware
    /// </summary>
    internal class PmasFirmwareDownloader : GMASDataDownloader
    {
        #region Data Members
        /// <summary>
        /// Udp message listener when updating firmware
        /// </summary>
        private MMCUdpMessageListener _udpListener;
        #endregion

        #region Construction / Initialization
        /// <summary>
        /// Overloaded Ctor
        /// </summary>
        /// <param name="hndl">MMCLib connection handle</param>
        /// <param name="path">Local file path and name</param>
        public PmasFirmwareDownloader(int hndl, string path)
            : base(hndl, path, LoadType.Firmware)
        { }

        /// <summary>
        /// Overloaded Ctor
        /// </summary>
        /// <param name="hndl">MMCLib connection handle</param>
        /// <param name="path">Local file path and name</param>
        public PmasFirmwareDownloader(int hndl, string path, LoadType type)
            : this(hndl, path)
        { }

        /// <summary>
        /// Overloaded Ctor
        /// </summary>
        /// <param name="hndl">MMCLib connection handle</param>
        /// <param name="folder">Local folder path</param>
        /// <param name="userFiles">Dictionary of available user files</param>
        public PmasFirmwareDownloader(int hndl, string folder, UserFileTransferDictionary userFiles)
            : this(hndl, folder)
        {}

        /// <summary>
        /// Overloaded Ctor
        /// </summary>
        /// <param name="hndl">MMCLib connection handle</param>
        /// <param name="path">Local file path and name</param>
        /// <param name="slaveNumber">Target freeway slave id</param>
        /// <param name="slaves">Freeway slaves ids (slave node list)</param>
        /// <param name="statusGetter">ESCAPE protocol FoE status getter</param>
        /// <param name="type">Load type</param>
        public PmasFirmwareDownloader(int hndl, string path, byte slaveNumber, ushort[] slaves, GetFOEStatus statusGetter, LoadType type)
            : this(hndl, path)
        {}

        /// <summary>
        /// Initialization
        /// </summary>
        /// <param name="hndl">MMCLib connection handle</param>
        /// <param name="path">Local file path and name</param>
        public void Initialize(int hndl, string path)
        {
            // Fixes the load type at Firmware; the caller supplies only the handle and the source
            // path.
            base.Initialize(hndl, path, LoadType.Firmware);
        }
        #endregion

        #region Operational methods
        /// <summary>
        /// Start the downloading
        /// </summary>
        /// <returns>True if downloading started</returns>
        public override bool Start()
        {
            // Each validation failure below reports through MMCException.Throw with the DataError
            // class and the connection's destination address, then returns false before any TFTP
            // server has been created.
            if (!File.Exists(_source))
            {
                MMCException.Throw(ConnectionHandle, "File not found", 
                    (int)MMCExceptionClasses.DataError, 
                    MMCConnection.GetDestinationAddress(ConnectionHandle),
                    String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR);
                return false;
            }

            // Check the file
            try
            {
                var fileInfo = new System.IO.FileInfo(_source);
                // An empty file is rejected before its extension or version is looked at.
                if (fileInfo.Length == 0)
                {
                    MMCException.Throw(ConnectionHandle, "Invalid file size", 
                        (int)MMCExceptionClasses.DataError, 
                        MMCConnection.GetDestinationAddress(ConnectionHandle),
                        String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR);
                    return false;
                }
                // The extension comparison ignores case, so "FW.PMS" and "fw.pms" both pass;
                // anything else, including a file with no extension, is rejected.
                if (String.Compare(fileInfo.Extension, ".pms", StringComparison.InvariantCultureIgnoreCase) != 0)
                {
                    MMCException.Throw(ConnectionHandle, "Incompatible file type",
                        (int)MMCExceptionClasses.DataError,
                        MMCConnection.GetDestinationAddress(ConnectionHandle),
                        String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR);
                    return false;
                }
                // A null version means the file's version could not be determined; it is rejected
                // just like an old one, with a different message.
                var version = GMASDataHelper.GetPmsFileVersion(_source);
                if (version == null || version < new Version(2, 1, 7, 1))
                {
                    var verInfo = version == null 
                        ? "File version unknown" 
                        : String.Format("File version too old {0} for this Downloader", version);
                    MMCException.Throw(ConnectionHandle, verInfo,
                        (int)MMCExceptionClasses.DataError,
                        MMCConnection.GetDestinationAddress(ConnectionHandle),
                        String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR);
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Any exception from reading the file info or the version, such as an I/O or
                // access error, becomes the same DataError report carrying the exception message.
                MMCException.Throw(ConnectionHandle, ex.Message,
                    (int)MMCExceptionClasses.DataError,
                    MMCConnection.GetDestinationAddress(ConnectionHandle),
                    String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR);
                return false;
            }

            // Check TFTP root folder
            if (!GMASDataHelper.IsDirectoryAccessible(FileForRootVerification, FileAccess.Read))
            {
                // The TFTP root, checked through FileForRootVerification, must be readable before
                // a server is created to serve from it.
                MMCException.Throw(ConnectionHandle, Error.FileSystemReadAccessError.ToString(),
                    (int)MMCExceptionClasses.DataError,
                    MMCConnection.GetDestinationAddress(ConnectionHandle),
                    String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR);
                return false;
            }
            
            // Start TFTP server
            MMCDebugLogger.Debug("TFTP Server Initialization...");
            // The server is created here but not yet started; each failure from here up to the
            // download request calls StopServer before reporting.
            _srv = new SimpleTFTPServer(TftpRoot);

            var conn = MMCConnection.GetConnection(ConnectionHandle);
            // Reachability is verified before the server is started; a missing connection object
            // and a failed ping produce the same ConnectionError.
            if (conn == null || !MMCConnectionStatics.PingHost(ConnectionHandle, 2000, 2))
            {
                StopServer();
                MMCException.Throw(ConnectionHandle, "Host unreachable",
                    (int)MMCExceptionClasses.ConnectionError,
                    MMCConnection.GetDestinationAddress(ConnectionHandle),
                    String.Empty, 0, LibraryErrors.MMC_LIB_CONNECTION_ERR);
                return false;
            }
            
            string errorInfo;
            // The server is started with the controller connection's HostAddress; errorInfo
            // replaces the generic message when it carries its own reason.
            if (!_srv.StartServer(conn.HostAddress.ToString(), out errorInfo))
            {
                StopServer();
                var errInfo = String.IsNullOrEmpty(errorInfo) 
                    ? "Unable to start TFTP server"
                    : errorInfo;
                // When the Windows Firewall is enabled, a note about it is appended to the error
                // text.
                if (FirewallHelper.IsFirewallEnabled())
                {
                    errInfo += ". Note: Windows Firewall prevents TFTP connections";
                }
                MMCException.Throw(ConnectionHandle, errInfo,
                    (int)MMCExceptionClasses.ConnectionError,
                    MMCConnection.GetDestinationAddress(ConnectionHandle),
                    String.Empty, 0, LibraryErrors.MMC_LIB_TFTP_SOCKET_EXCEPTION);
                return false;
            }

            // Wait for server start...
            if (!WaitForServerStarted())
            {
                StopServer();
                MMCException.Throw(ConnectionHandle, "Cannot start TFTP Server",
                    (int)MMCExceptionClasses.ConnectionError,
                    MMCConnection.GetDestinationAddress(ConnectionHandle),
                    String.Empty, 0, LibraryErrors.MMC_LIB_CONNECTION_ERR);
                return false;
            }
            // A second ping after the server is up; this failure is only logged, not raised
            // through MMCException, and Start still returns false.
            if (!MMCConnectionStatics.PingHost(ConnectionHandle, 2000, 2))
            {
                MMCDebugLogger.Debug("Cannot start TFTP Server: cannot ping Maestro");  
                StopServer();
                return false;
            }

            // _started is set and the callback attached only after every check has succeeded, so
            // the failure paths above have nothing to unsubscribe.
            _started = true;
            _srv.OperationCallback += TftpCallback;
            MMCDebugLogger.Debug("TFTP Server Started");

            // Start firmware download
            try{
             // Progress 0 in the DataTransfer stage is reported before the download request, so it
             // is raised even when DownloadFirmware then fails.
             RaiseOnProgress(ConnectionHandle, LoadType.Firmware, 0, Stage.DataTransfer);
             MMCDebugLogger.Debug("Download Platinum Maestro Firmware Started");
             MMCConnection.DownloadFirmware(ConnectionHandle, _source);
            }
            catch(MMCException ex)
            {
                // On an MMCException from the request, the callback is detached before the server
                // stops, and the exception goes back to the caller instead of a false result.
                MMCDebugLogger.Debug("Download Platinum Maestro Firmware Starting Error: " + ex.What);
                _srv.OperationCallback -= TftpCallback;
                StopServer();
                throw ex;
            }
            // True means only that the transfer was requested; the outcome arrives later through
            // TftpCallback and RaiseOnFinish.
            return true;
        }

        /// <summary>
        /// Callback for TFTP
        /// </summary>
        /// <param name="status">Operation status</param>
        private void TftpCallback(TFTP_OperationStatus status)
        {
            // Status strings other than Failed, Finished and InProcess fall through the switch
            // without effect.
            switch (status.Status)
            {
                case "Failed":
                    TftpCallbackFailed(status);
                    break;
                case "Finished":
                    TftpCallbackFinished();
                    break;
                case "InProcess":
                    // Transferring... Ignore
                    break;
            }
        }

        /// <summary>
        /// Execution of TFTP failure callback
        /// </summary>
        /// <param name="status">TFTP operation status description</param>
        private void TftpCallbackFailed(TFTP_OperationStatus status)
        {
            // The TFTP error text is stored on the connection before RaiseOnFinish reports
            // DataTransferError.
            MMCDebugLogger.Debug("Download Platinum Maestro Firmware Failed: " + status.Error);
            MMCConnection.SetLastTftpError(ConnectionHandle, status.Error);

            // Detaching before StopServer keeps any further server reports from reaching this
            // handler.
            _srv.OperationCallback -= TftpCallback;
            StopServer();
            RaiseOnFinish(ConnectionHandle, LoadType.Firmware, Error.DataTransferError, true);
        }

        /// <summary>
        /// Execution of TFTP finish callback
        /// </summary>
        private void TftpCallbackFinished()
        {
            // Start UDP Listener to wait till firmware is completely loaded and controller ready
            MMCDebugLogger.Debug("Download Platinum Maestro Firmware Finished. Wait for Platinum Maestro Reboot...");
            _srv.OperationCallback -= TftpCallback;
            StopServer();
            // A fresh listener is bound to the same handle; StopUdpListener later stops it and
            // clears the field.
            _udpListener = new MMCUdpMessageListener(ConnectionHandle);
            // Progress moves to the ImageLoading stage, again starting at 0.
            RaiseOnProgress(ConnectionHandle, LoadType.Firmware, 0, Stage.ImageLoading);

            // After the fixed 2-second pause, a connection that is still online is closed,
            // followed by a further 1-second pause before listening starts.
            Thread.Sleep(2000);     // Wait for starting UDP transmitting from MMC
            if (MMCConnection.IsOnline(ConnectionHandle, false))
            {
                MMCConnection.CloseConnection(ConnectionHandle);     // Disconnect!
                Thread.Sleep(1000);
            }

            // Wait till MMC is reboot
            if (_udpListener.StartListener())
            {
                MMCDebugLogger.Debug("UDP Listener Started");
                // The wait runs on a separate task so this callback returns at once;
                // UdpWaitingTask raises the finish event from that task.
                Task task = Task.Factory.StartNew(UdpWaitingTask);
                // The logged status is the task's state right after scheduling, not its result.
                MMCDebugLogger.Debug(String.Format("UDP Waiting Task Status: {0}", task.Status));
            }
            else
            {
                MMCDebugLogger.Debug("UDP Listener Starting Error: " + _udpListener.LastError);
                StopUdpListener();
                // If the listener cannot start, the load ends with LossOfConnectionError and no
                // waiting task is created.
                RaiseOnFinish(ConnectionHandle, LoadType.Firmware, Error.LossOfConnectionError, true);
            }
        }

        /// <summary>
        /// Task to wait about Maestro has downloaded and is ready
        /// </summary>
        private void UdpWaitingTask()
        {
            // startedAt measures the overall image-loading wait, separate from each single message
            // wait.
            DateTime startedAt = DateTime.Now;
            Error result = Error.Error;
            
            while (true)
            {
                // Each wait is bounded by 300000 ms (5 minutes); a failed wait ends the loop with
                // LossOfConnectionError.
                if (!_udpListener.StartAndWaitForMessage(300000))
                {
                    MMCDebugLogger.Debug("Maestro UDP Message Waiting Error " + _udpListener.LastError);
                    result = Error.LossOfConnectionError;
                    break;
                }
                
                MMCDebugLogger.Debug(String.Format("Maestro UDP Message 0x{0:X}", _udpListener.Message));
                // Only a message for which IsMultiaxesLoaded is true counts as success; other
                // messages are logged and the loop waits again.
                if (_udpListener.IsMultiaxesLoaded)
                {
                    MMCDebugLogger.Debug("Maestro UDP Message: Multiaxes Successfully Loaded");
                    result = Error.OK;
                    break;
                }
                // The overall timeout is checked only after a non-final message. For example, with
                // messages every 60 s and no load-done flag, the message at 300 s is not over the
                // limit, so the loop gives up at the sixth message, 360 s after start.
                var fromStart = DateTime.Now - startedAt;
                if (fromStart.TotalMilliseconds > 300000)
                {
                    MMCDebugLogger.Debug("Maestro UDP Message Waiting Timeout");
                    result = Error.LoadingImageTimeout;
                    break;
                }
            }
            // The listener is stopped before the finish event on every exit from the loop.
            StopUdpListener();
            // When UDP Message MultiaxisImageLoadDone received - Firmware is loaded and controller restarted
            RaiseOnFinish(ConnectionHandle, LoadType.Firmware, result, true);
        }

        /// <summary>
        /// End UDP listener
        /// </summary>
        private void StopUdpListener()
        {
            // The null check and reset make repeated calls harmless; both the listener-start
            // failure path and UdpWaitingTask call this.
            if (_udpListener != null)
            {
                _udpListener.StopListener();
                _udpListener = null;
            }
        }
        #endregion
    }
}
