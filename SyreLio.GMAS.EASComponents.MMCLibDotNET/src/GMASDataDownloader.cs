/*
 * Sends firmware, parameters, configuration, resources, user files or FoE files to a controller,
 * serving them from a local TFTP server that Start runs. Constructors and Initialize overloads all
 * funnel into the protected SetParams, which stores the transfer settings in inherited fields.
 * Start validates the source, starts and waits for the server, subscribes the callbacks, then
 * calls the MMCConnection download for the stored type. When onInternalFinish fires, the handler
 * runs the follow-up step for that type.
 */
using System;
using System.IO;
using SyreLio.GMAS.EASComponents.TFTP;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    internal class GMASDataDownloader : GMASDataLoader
    {
        public GMASDataDownloader(int hndl, string path, LoadType type)
        {
            SetParams(hndl, path, type);
        }

        public GMASDataDownloader(int hndl, string folder, UserFileTransferDictionary userFiles)
        {
            SetParams(hndl, folder, userFiles);
        }

        public GMASDataDownloader(int hndl, string path, byte slaveNumber, ushort[] slaves, GetFOEStatus statusGetter, LoadType type)
        {
            SetParams(hndl, path, slaveNumber, slaves, statusGetter, type);
        }

        /// <summary>
        /// Plain transfers carry no FoE slaves and no status handler.
        /// </summary>
        public void SetParams(int hndl, string path, LoadType type)
        {
            SetParams(hndl, path, 0, null, null, type);
        }

        public void Initialize(int hndl, string path, LoadType type)
        {
            Unsubscribe();
            SetParams(hndl, path, type);
        }

        /// <summary>
        /// User-file lists always use LoadType.DownloadUserFiles, with no FoE slaves or handler.
        /// </summary>
        public void SetParams(int hndl, string folder, UserFileTransferDictionary userFiles)
        {
            // default parameter values
            SetParams(hndl,
                        folder,
                        userFiles,
                        0,
                        null,
                        null,
                        LoadType.DownloadUserFiles);
        }

        public void Initialize(int hndl, string folder, UserFileTransferDictionary userFiles)
        {
            Unsubscribe();
            SetParams(hndl, folder, userFiles);
        }

        public void SetParams(int hndl, string path, byte slaveNumber, ushort[] slaves, GetFOEStatus statusGetter, LoadType type)
        {
            SetParams(hndl, path, null, slaveNumber, slaves, statusGetter, type);
        }

        public void Initialize(int hndl, string path,byte slaveNumber, ushort[] slaves, GetFOEStatus statusGetter, LoadType type)
        {
            Unsubscribe();
            SetParams(hndl, path, slaveNumber, slaves, statusGetter,type);
        }

        /// <summary>
        /// statusGetter is added with +=, and nothing here removes earlier handlers, so a repeated
        /// call subscribes it again; the Initialize overloads call Unsubscribe before coming here.
        /// </summary>
        protected void SetParams(int hndl, string path, UserFileTransferDictionary userFiles, byte slaveNumber, ushort[] slaves, GetFOEStatus statusGetter, LoadType type)
        {
            _hndl = hndl;
            _source = path;
            _type = type;
            // _started is reset so that a reused instance reads as not started until Start
            // succeeds.
            _fw = _type == LoadType.Firmware;
            _started = false;

            _userFiles = userFiles;
            // _folder is set only for user-file lists, where path is the folder their files are
            // checked against.
            _folder = _userFiles != null ? path : string.Empty;
            _foeStatus += statusGetter;
            _slaveNumber = slaveNumber;

            // Slaves are copied only when both a count and an array are given. The source array
            // must hold at least slaveNumber entries, or the copy throws.
            if (_slaveNumber > 0 && slaves != null)
            {
                _slaves = new ushort[_slaveNumber];
                Array.Copy(slaves, 0, _slaves, 0, _slaveNumber);
            }
            else
            {
                _slaves = null;
            }
        }

        /// <summary>
        /// Returns true once the download request has been issued, not when the transfer ends; a
        /// false result or an MMCException means it did not start.
        /// </summary>
        public override bool Start()
        {
            if (_fw)
            {
                if (String.Compare(Path.GetExtension(_source), ".xml", StringComparison.InvariantCultureIgnoreCase) == 0)
                {
                    MMCException.Throw(_hndl, "Incompatible file format", 4121, MMCConnection.GetDestinationAddress(_hndl), String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK);
                    return false;
                }
            }

            // Opens FileForRootVerification for reading before any server exists, so a failure
            // here leaves nothing to stop.
            if (!GMASDataHelper.IsDirectoryAccessible(FileForRootVerification, FileAccess.Read))
            {
                AcceptDownloadError(_hndl, Error.FileSystemReadAccessError);

                MMCException.Throw(
                    _hndl, 
                    Error.FileSystemReadAccessError.ToString(), 
                    4121, 
                    MMCConnection.GetDestinationAddress(_hndl), 
                    String.Empty, 
                    0, 
                    LibraryErrors.MMC_LIB_DATA_ERR, 
                    MMCErrors.NC_OK);

                return false;
            }

            if (_type != LoadType.DownloadUserFiles)
            {
                try
                {
                    // A zero-length source is reported as EmptyFile. A missing or unreadable
                    // source makes FileInfo.Length throw and is reported as a read access error.
                    // User-file lists skip this check.
                    if (new FileInfo(_source).Length == 0)
                    {
                        AcceptDownloadError(_hndl, Error.EmptyFile);
                        return false;
                    }
                }
                catch (Exception)
                {
                    AcceptDownloadError(_hndl, Error.FileSystemReadAccessError);
                    return false;
                }
            }

            _srv = new SimpleTFTPServer(TftpRoot);

            MMCConnectionObject connection = MMCConnection.GetConnection(_hndl);
            // The connection must exist and answer PingHost before the server starts; on failure
            // the newly created server is disposed.
            if (connection == null || !MMCConnectionStatics.PingHost(_hndl, 2000, 2))
            {
                _srv.Dispose();
                _srv = null;
                MMCException.Throw(_hndl, "Host unreachable", 4106, MMCConnection.GetDestinationAddress(_hndl), String.Empty, 0, LibraryErrors.MMC_LIB_CONNECTION_ERR, MMCErrors.NC_OK);
                return false;
            }

            string msg = "";
            // A failed start gets a firewall note added to its message when FirewallHelper reports
            // the firewall on.
            if (!_srv.StartServer(connection.HostAddress.ToString(), out msg))
            {
                _srv.Dispose();
                _srv = null;
                string text = string.IsNullOrEmpty(msg) ? "Unable to start TFTP server" : msg;
                if (FirewallHelper.IsFirewallEnabled())
                {
                    text += ". Note: Windows Firewall prevents TFTP connections";
                }

                MMCException.Throw(_hndl, text, 4106, MMCConnection.GetDestinationAddress(_hndl), String.Empty, 0, LibraryErrors.MMC_LIB_TFTP_SOCKET_EXCEPTION, MMCErrors.NC_OK);
                return false;
            }

            // Polls up to 50 times at 40 ms, about two seconds, and returns false if the server
            // has not reached Started by then.
            int trying = 0;
            while (_srv.Status != TFTP_ServerStatus.Started)
            {
                trying++;
                if (trying > 50) return false;
                System.Threading.Thread.Sleep(40);
            }

            _started = true;
            // The Started status goes to the handler by a direct call; the server's
            // OperationCallback is subscribed only afterwards.
            _srv_OperationCallback(new TFTP_OperationStatus("Started"));

            _srv.OperationCallback += _srv_OperationCallback;
            onInternalFinish += GMASDataDownloader_onInternalFinish;

            // Checks again that the controller is reachable now that the server is up; StopServer
            // undoes the start if not.
            if (!MMCConnectionStatics.PingHost(_hndl, 2000, 2))
            {
                StopServer();
                return false;
            }

            // Parameters, config and resources pass the name without extension, while user and FoE
            // files pass the full file name. In every case an MMCException stops the server and is
            // rethrown.
            switch (_type)
            {
                case LoadType.Firmware:

                    try
                    {
                        StartInitFwTimer();
                        MMCConnection.DownloadFirmware(_hndl, _source);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }
                    break;

                case LoadType.Parameters:
                    try
                    {
                        MMCConnection.DownloadParameters(_hndl, Path.GetFileNameWithoutExtension(_source), this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }
                    break;

                case LoadType.Config:
                    try
                    {
                        MMCConnection.DownloadECATConfig(_hndl, Path.GetFileNameWithoutExtension(_source), this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }
                    break;

                case LoadType.Resources:
                case LoadType.ResourceAndConfig:
                    try
                    {
                        MMCConnection.DownloadResource(_hndl, Path.GetFileNameWithoutExtension(_source), this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }
                    break;

                case LoadType.UserFile:
                    try
                    {
                        MMCConnection.DownloadUserFile(_hndl, Path.GetFileName(_source), this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }
                    break;

                case LoadType.DownloadUserFiles:
                    try
                    {
                        // The current entry must pass CurrentFileVerifyAndIncrementIfNeed against
                        // the folder before its status is set to started and its name is sent.
                        if (!_userFiles.CurrentFileVerifyAndIncrementIfNeed(_folder, _type))
                        {
                            StopServer();
                            return false;
                        }

                        _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferIsStarted;

                        MMCConnection.DownloadUserFile(_hndl, _userFiles.CurrentFile, this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }
                    break;
                case LoadType.FOE:
                    try
                    {
                        MMCConnection.DownloadFOE(_hndl, Path.GetFileName(_source), _slaveNumber, _slaves, MMCConnection.GetHostAddress(_hndl));
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }
                    break;
                default:
                    StopServer();
                    return false;
            }

            return true;
        }

        /// <summary>
        /// On success, Resources and Config are followed by ResetControl, and FoE by waiting for
        /// the last slave acknowledge. On error the stored _type chooses which in-process flag to
        /// clear, for firmware or resource downloads.
        /// </summary>
        private void GMASDataDownloader_onInternalFinish(int comHandle, LoadType type, Error error)
        {
            if (error == Error.OK)
            {
                switch (type)
                {
                    case LoadType.Resources:
                    case LoadType.Config:
                        MMCConnection.ResetControl(comHandle);
                        break;
                    case LoadType.FOE:
                        WaitForLastFoEAcknowledge();
                        break;
                }
            }
            else
            {
                switch (_type)
                {
                    case LoadType.Firmware:
                        MMCConnection.DownloadFWInProcess(comHandle, false);
                        break;

                    case LoadType.Resources:
                    case LoadType.ResourceAndConfig:
                        MMCConnection.DownloadResFileInProcess(comHandle, false);
                        break;
                }
            }
        }

        /// <summary>
        /// Polls GetFOEStatus once a second, up to 60 times, until ucFOEStarted reads 0. The status
        /// starts with ucFOEStarted = 1, so the loop runs at least once. A poll that throws ends
        /// the wait at once. A count that reaches zero raises an MMCException with NC_FS_FAIL.
        /// </summary>
        private void WaitForLastFoEAcknowledge()
        {
            int waitSec = 60;
            var stat = new FOEStatus { ucProgress = 100, ucFOEStarted = 1 };

            while (stat.ucFOEStarted != 0 && waitSec != 0)
            {
                try
                {
                    MMCConnection.GetFOEStatus(_hndl, out stat);
                    System.Threading.Thread.Sleep(1000);
                    --waitSec;
                }
                catch
                {
                    waitSec = 0;
                }
            }
            if (waitSec == 0)
            {
                MMCException.Throw(_hndl, "Failure during wait for last FoE acknowledge from slave", 4294, MMCConnection.GetDestinationAddress(_hndl), String.Empty, 0, LibraryErrors.NoError, MMCErrors.NC_FS_FAIL);
            }
        }
    }
}
