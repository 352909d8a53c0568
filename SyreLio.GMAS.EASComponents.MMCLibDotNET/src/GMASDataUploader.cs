/*
 * Uploads data from the controller to a local file or folder through a TFTP server hosted on this
 * machine. A caller builds or re-initializes it with a path and load type, or with a folder and a
 * user-file dictionary, then calls Start. Start checks write access, starts the server, waits for
 * it and asks the controller to send the requested item. The inherited callback then reports
 * progress and completion.
 */
#region

using System;


using SyreLio.GMAS.EASComponents.TFTP;

#endregion

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    internal class GMASDataUploader : GMASDataLoader
    {
        #region CTOR

        public GMASDataUploader(int hndl, string path, LoadType type)
        {
            SetParams(hndl, path, type);
        }

        public GMASDataUploader(int hndl, string folder, UserFileTransferDictionary userFiles)
        {
            SetParams(hndl, folder, userFiles);
        }

        #endregion

        #region MEMBER FUNCTIONS

        public void SetParams(int hndl, string path, LoadType type)
        {
            SetParams(hndl, path, null, type);
        }

        /// <summary>
        /// Clears every event handler before setting new parameters, so a reused instance stops
        /// notifying the previous subscribers. SetParams alone keeps them.
        /// </summary>
        public void Initialize(int hndl, string path, LoadType type)
        {
            Unsubscribe();
            SetParams(hndl, path, type);
        }

        public void SetParams(int hndl, string folder, UserFileTransferDictionary userFiles)
        {
            SetParams(hndl, folder, userFiles, LoadType.UploadUserFiles);
        }

        public void Initialize(int hndl, string folder, UserFileTransferDictionary userFiles)
        {
            Unsubscribe();
            SetParams(hndl, folder, userFiles);
        }

        /// <summary>
        /// _fw is true only for Firmware. _folder takes the path only when a dictionary is given
        /// and is empty otherwise. The shared _started flag is also cleared here.
        /// </summary>
        protected void SetParams(int hndl, string path, UserFileTransferDictionary userFiles, LoadType type)
        {
            _hndl = hndl;
            _source = path;
            _type = type;
            _fw = _type == LoadType.Firmware;
            _started = false;
            _userFiles = userFiles;
            _folder = _userFiles != null ? path : String.Empty;
        }

        public override bool Start()
        {
            // Firmware from an .xml file is refused, with the extension compared
            // case-insensitively, so FW.XML is refused as well.
            if (_fw && String.Compare(System.IO.Path.GetExtension(_source), ".xml", StringComparison.InvariantCultureIgnoreCase) == 0)
            {
                MMCException.Throw(_hndl, "Incompatible file format", 4122, MMCConnection.GetDestinationAddress(_hndl), String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, null, null);
                return false;
            }
            // On missing write access, AcceptDownloadError first disposes the firmware timers and
            // raises finish events with FileSystemWriteAccessError as Firmware, then the exception
            // is thrown.
            if (!GMASDataHelper.IsDirectoryAccessible(FileForRootVerification, System.IO.FileAccess.Write))
            {
                AcceptDownloadError(_hndl, Error.FileSystemWriteAccessError);
                MMCException.Throw(_hndl, Error.FileSystemWriteAccessError.ToString(), 4122, MMCConnection.GetDestinationAddress(_hndl), String.Empty, 0, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, null, null);
                return false;
            }
            _srv = new SimpleTFTPServer(TftpRoot);

            string sError = "";
            // Binds the server to the host address used by this connection. On failure the server
            // is released and a firewall note is added to the message when the firewall is on.
            if (!_srv.StartServer(MMCConnection.GetHostAddress(_hndl).ToString(), out sError))
            {
                StopServer();
				string message = String.IsNullOrEmpty(sError) ? "Unable to start TFTP server" : sError;
				if (FirewallHelper.IsFirewallEnabled())
					message += ". Note: Windows Firewall prevents TFTP connections";
                MMCException.Throw(_hndl, message, 4106, MMCConnection.GetDestinationAddress(_hndl), String.Empty, 0, LibraryErrors.MMC_LIB_TFTP_SOCKET_EXCEPTION, MMCErrors.NC_OK, 0, null, null); 
                return false;
            }

            // Waits up to 50 polls of 40 ms, about two seconds, for the server to report Started.
            var trials = 0;
            while (_srv.Status != TFTP_ServerStatus.Started)
            {
                trials++;
                if (trials > 50)
                {
                    return false;
                }
                System.Threading.Thread.Sleep(40);
            }

            // The status callback is attached only once the server has started, so every report
            // goes to the inherited dispatcher.
            _srv.OperationCallback += _srv_OperationCallback;

            // Clears the controller's user-file in-process flag when the transfer ends. A finish
            // with unsubscribe removes this handler again.
            onInternalFinish += GMASDataUploader_onInternalFinish;

            // Single-file types pass the file name without extension, while UserFile keeps the
            // extension. An MMCException stops the server before it is rethrown. Types not listed
            // stop the server and return false.
            switch (_type)
            {
                case LoadType.Resources:
                    try
                    {
                        MMCConnection.UploadResource(_hndl, System.IO.Path.GetFileNameWithoutExtension(_source), this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }

                    break;
                case LoadType.Personality:
                    try
                    {
                        MMCConnection.UploadPersonality(_hndl, System.IO.Path.GetFileNameWithoutExtension(_source), this);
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
                        MMCConnection.UploadParameters(_hndl, System.IO.Path.GetFileNameWithoutExtension(_source), this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }

                    break;
                case LoadType.SnapshotParameters:
                    try
                    {
                        MMCConnection.UploadParametersSnapshot(_hndl, System.IO.Path.GetFileNameWithoutExtension(_source), this);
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
                        MMCConnection.UploadUserFile(_hndl, System.IO.Path.GetFileName(_source), this);
                    }
                    catch (MMCException ex)
                    {
                        StopServer();
                        throw ex;
                    }

                    break;
                case LoadType.UploadUserFiles:
                    // Moves to the first file that can be transferred, and stops with false if
                    // there is none. Each file whose request throws is marked failed and the
                    // cursor moves on. If every file fails, the controller's in-process flag is
                    // cleared too.
                    if (!_userFiles.CurrentFileVerifyAndIncrementIfNeed(_folder, _type))
                    {
                        StopServer();
                        return false;
                    }
                    do
                    {
                        _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferIsStarted;
                        try
                        {
                            MMCConnection.UploadUserFile(_hndl, _userFiles.CurrentFile, this);
                            break;
                        }
                            //user has to make another try or to stop current transfer 
                        catch (MMCException)
                        {
                            _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferFailed;
                            if (!_userFiles.CurrentFileVerifyAndIncrementIfNeed(_folder, _type))
                            {
                                StopServer();
                                MMCConnection.UploadUserFileInProcess(_hndl, false);
                                return false;
                            }
                            //do more tries
                        }
                    } while (true);
                    break;
                case LoadType.Config:
                    try
                    {
                        MMCConnection.UploadECATConfig(_hndl, System.IO.Path.GetFileNameWithoutExtension(_source), this);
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
            // Set only after the controller accepted the request. It is static, so IsStarted on
            // any loader now reports true.
            _started = true;
            return true;
        }

        private void GMASDataUploader_onInternalFinish(int comHandle, LoadType type, Error error)
        {
            // Switches on the stored _type rather than the type argument. Only single and
            // multi-file user uploads clear the controller's in-process flag.
            switch (_type)
            {
                case LoadType.UserFile:
                case LoadType.UploadUserFiles:
                    MMCConnection.UploadUserFileInProcess(comHandle, false);
                    break;
            }
        }
        #endregion
    }
}
