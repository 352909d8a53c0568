#region

using System;

using System.Timers;
using SyreLio.GMAS.EASComponents.TFTP;
using DraleLix.Common.EASComponents.Utils;
using Timer = System.Timers.Timer;

#endregion

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// The members below read _hndl, _type, _source, _folder and _userFiles, so a subclass's Start
    /// or SetParams has to set them before the server callbacks run.
    /// </summary>
    internal abstract class GMASDataLoader : IGMASOperatable
    {
        #region MEMBERS

        protected int _hndl;
        protected string _source;
        protected LoadType _type;
        protected bool _fw;
        protected SimpleTFTPServer _srv;
        /// <summary>
        /// Static, so one flag is shared by all loader instances in the process. IsStarted reports
        /// it, and the finish, failure and timeout paths clear it.
        /// </summary>
        protected static bool _started;

        /// <summary>
        /// Holds the last firmware stage passed to ChangeDownloadStage. It stays Undefined until
        /// the first report, which is how OnInitFwTimerElapsed and OnStageTimerElapsed tell that
        /// the device never reported a stage.
        /// </summary>
        private Stage _lastStage;
        protected string _folder;
        /// <summary>
        /// Set only for multi-file user transfers. CurrentFileVerifyAndIncrementIfNeed moves its
        /// current-file cursor after each file finishes or fails.
        /// </summary>
        protected UserFileTransferDictionary _userFiles;
        protected byte _slaveNumber;
        protected ushort[] _slaves;
        protected GetFOEStatus _foeStatus;
        protected Timer _initFwTimer;
        protected Timer _stageTimer;
        protected Timer _stageProgressTimer;
        protected uint _datasize;
        /// <summary>
        /// Timer that polls FOE status. TmSyncStart creates it and TmSyncStop disposes it, both
        /// under syncRoot.
        /// </summary>
        private Timer _tm;

        /// <summary>
        /// Static lock shared by all instances. It guards creating and disposing _tm and the
        /// started-flag update in tm_Elapsed, since timer ticks arrive on pool threads.
        /// </summary>
        private static readonly object syncRoot = new object();

        #endregion

        #region PROPERTIES

        public abstract Boolean Start();

        public Int32 ConnectionHandle
        {
            get { return _hndl; }
        }

        public Boolean IsFwDownload
        {
            get { return _fw; }
        }

        public String TftpRoot
        {
            get
            {
                // For single-file loads the server root is the directory of _source, so a source
                // of dir\file.bin gives dir. For multi-file user transfers the root is _folder
                // itself.
                return (_type != LoadType.DownloadUserFiles && _type != LoadType.UploadUserFiles)
                    ? System.IO.Path.GetDirectoryName(_source)
                    : _folder;
            }
        }

        public String FileForRootVerification
        {
            get
            {
                // Both branches yield a file path whose directory is TftpRoot: the source file
                // itself, or a placeholder name inside _folder. This is what a subclass's
                // write-access check receives.
                return (_type != LoadType.DownloadUserFiles && _type != LoadType.UploadUserFiles)
                    ? _source
                    : System.IO.Path.Combine(_folder, "dummy.txt");
            }
        }

        protected uint StageTimeout
        {
            get
            {
                // Returns 240000 ms (four minutes) on little-endian connections and 120000 ms (two
                // minutes) otherwise. It is used for the Resetting, ImageLoading and ImageChecking
                // stages.
                return MMCConnection.IsLittleEndianConnetion(_hndl) ? 4 * 60 * 1000u : 2 * 60 * 1000u;
            }
        }

        protected uint DataTransferStageTimeout
        {
            get
            {
                // Returns 360000 ms (six minutes) or 180000 ms (three minutes), using the same
                // endianness test. It is used for the DataTransfer and Burning stages.
                return MMCConnection.IsLittleEndianConnetion(_hndl) ? 6 * 60 * 1000u : 3 * 60 * 1000u;
            }
        }

        #endregion

        #region EVENTS

        public event GMASStartOperationCallback onStart;
        public event GMASFinishOperationCallback onFinish;
        public event GMASProgressOperationCallback onProgress;

        /// <summary>
        /// Raised before the public onFinish on the completion paths, so internal cleanup runs
        /// first. GMASDataUploader uses it to clear the user-file in-process flag. An exception
        /// from it is caught in the Finished handler.
        /// </summary>
        protected internal event GMASFinishOperationCallback onInternalFinish;

        #endregion

        #region CTOR

        protected GMASDataLoader()
        {
            _lastStage = Stage.Undefined;
            _datasize = 0;
        }

        #endregion

        #region MEMBER FUNCTIONS

        /// <summary>
        /// Disposes the server if there is one, then clears the shared started flag and the last
        /// stage, so a later Start begins from Undefined. Calling it again with no server only
        /// resets the flags.
        /// </summary>
        protected void StopServer()
        {
            if (_srv != null)
            {
                _srv.Dispose();
            }
            _srv = null;

            _started = false;
            _lastStage = Stage.Undefined;
        }

        protected Boolean WaitForServerStarted()
        {
            // Checks the status up to 51 times with a 40 ms sleep between checks, about two
            // seconds in all. Because trials starts at 1, it returns false at the check after
            // trials reaches 51.
            var trials = 1;
            while (_srv.Status != TFTP_ServerStatus.Started)
            {
                if (trials > 50)
                {
                    return false;
                }
                trials++;

                System.Threading.Thread.Sleep(40);
            }

            return true;
        }

        protected void Unsubscribe()
        {
            // Clears every event, including handlers that subclasses attached to onInternalFinish,
            // so a reused instance has to subscribe again.
            onStart = null;
            onProgress = null;
            onFinish = null;
            onInternalFinish = null;
        }

        /// <summary>
        ///   Indicates that the current implementation is in state of current file transfer start
        ///   used when it's necessary to upload\download user file(s) and one of them is already uploading\downloading
        /// </summary>
        /// <returns>Boolean indicates if data uploading or downloading is in progress</returns>
        public bool IsStarted()
        {
            // Reads the static flag, so the result reflects any loader instance, not only this
            // one.
            return _started;
        }

        protected void RaiseOnStart(int comHandle, LoadType type)
        {
            if (onStart != null)
                onStart(comHandle, type);
        }

        protected void RaiseOnProgress(int comHandle, LoadType type, uint dataSize, Stage stage)
        {
            if (stage == Stage.DataTransfer && IsStageTimerInProgress())
            {
                StopStageProgressTimer();
            }
            if (onProgress != null)
                onProgress(comHandle, type, dataSize, stage);
        }

        protected void RaiseOnFinish(int comHandle, LoadType type, Error error, Boolean unsubscribe)
        {
            if (onFinish != null)
                onFinish(comHandle, type, error);

            // Handlers are detached only after onFinish has been delivered, so the subscriber
            // receives this last event and nothing after it.
            if (unsubscribe)
            {
                Unsubscribe();
            }
        }

        protected void RaiseOnInternalFinish(int comHandle, LoadType type, Error error)
        {
            if (onInternalFinish != null)
                onInternalFinish(comHandle, type, error);
        }


        #endregion

        #region MEMBER EVENTS HANDLERS

        protected void _srv_OperationCallback(TFTP_OperationStatus status)
        {
            // Dispatches on the server's status string. Any value other than these four is
            // ignored.
            switch (status.Status)
            {
                case "Started":
                    RaiseOnStart(_hndl, _type);
                    break;

                case "InProcess":
                    RaiseOnProgress(_hndl, _type, (uint) status.Percent, Stage.DataTransfer);
                    break;

                case "Finished":
                    // ResourceAndConfig is a two-step load. After the resource file finishes,
                    // _type becomes Config and a config import starts on the same server, so the
                    // next Finished reaches a later branch. If the import throws, the server is
                    // released and a TFTPError finish is raised with _type already set to Config.
                    if (_type == LoadType.ResourceAndConfig)
                    {
                        _type = LoadType.Config;
                        try
                        {
                            MMCConnection.CoreImport(_hndl, "cfg", 3, this);
                        }
                        catch
                        {
                            if (_srv != null)
                            {
                                _srv.Dispose();
                                _srv = null;
                            }
                            _started = false;
                            RaiseOnFinish(_hndl, _type, Error.TFTPError, true);
                        }
                    }
                    else if (_userFiles != null)
                    {
                        if (_type == LoadType.DownloadUserFiles) //user files are downloading
                        {
                            _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferSucceeded;
                            // Marks the finished file as succeeded and moves to the next one. True
                            // means another file is pending, so its download starts and the server
                            // stays up for it.
                            if (_userFiles.CurrentFileVerifyAndIncrementIfNeed(_folder, _type))
                            {
                                _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferIsStarted;
                                try
                                {
                                    MMCConnection.DownloadUserFile(_hndl, _userFiles.CurrentFile, this);
                                }
                                catch
                                {
                                    if (_srv != null)
                                    {
                                        _srv.Dispose();
                                        _srv = null;
                                    }
                                    _started = false;
                                    _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferFailed;
                                    RaiseOnFinish(_hndl, _type, Error.TFTPError, true);
                                }
                            }
                            else
                            {
                                // No file remains: the server is released before the finish events
                                // below.
                                if (_srv != null)
                                {
                                    _srv.Dispose();
                                    _srv = null;
                                }

                                _started = false;

                                // Firmware, FOE, PAL and SIL loads are not finished here. Firmware
                                // ends through ChangeDownloadStage or the timers, and FOE, PAL and
                                // SIL end through the FOE status poll.
                                if (_type != LoadType.Firmware && _type != LoadType.DriveFOEFirmware &&
                                    _type != LoadType.PAL && _type != LoadType.SIL)
                                {
                                    try
                                    {
                                        RaiseOnInternalFinish(_hndl, _type, Error.OK);
                                    }
                                    catch (Exception ex)
                                    {
                                        var be = ex as MMCException;
                                        if (_type == LoadType.Personality)
                                        {
                                            RaiseOnFinish(_hndl, _type, (be != null ? Error.ConnectionError : Error.InvalidDrivePersonality), false);
                                        }
                                        Unsubscribe();
                                        _started = false;
                                        return;
                                    }

                                    RaiseOnFinish(_hndl, _type, Error.OK, true);
                                }

                                _started = false;
                                // For FOE, PAL and SIL the end of the TFTP part does not end the
                                // operation. Polling of the device FOE status starts, and
                                // tm_Elapsed raises the final finish.
                                if (_type == LoadType.DriveFOEFirmware || _type == LoadType.PAL || _type == LoadType.SIL)
                                {
                                    TmSyncStart();
                                }
                            }
                        }
                        else if (_type == LoadType.UploadUserFiles) //user files are uploading
                        {
                            _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferSucceeded;
                            // Unlike download, a next file whose request throws is not fatal. The
                            // loop marks it failed and tries the file after it, and returns as
                            // soon as one request is accepted. Control falls through to the finish
                            // below only when no file remains.
                            while (_userFiles.CurrentFileVerifyAndIncrementIfNeed(_folder, _type))
                            {
                                _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferIsStarted;
                                try
                                {
                                    MMCConnection.UploadUserFile(_hndl, _userFiles.CurrentFile, this);
                                    return;
                                }
                                    //make another try
                                catch
                                {
                                    _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferFailed;
                                }
                            }
                            if (_srv != null)
                            {
                                _srv.Dispose();
                                _srv = null;
                            }

                            _started = false;

                            if (_type != LoadType.Firmware && _type != LoadType.DriveFOEFirmware &&
                                _type != LoadType.PAL && _type != LoadType.SIL)
                            {
                                try
                                {
                                    RaiseOnInternalFinish(_hndl, _type, Error.OK);
                                }
                                catch (Exception ex)
                                {
                                    var be = ex as MMCException;
                                    if (_type == LoadType.Personality)
                                    {
                                        RaiseOnFinish(_hndl, _type, (be != null ? Error.ConnectionError : Error.InvalidDrivePersonality), false);
                                    }
                                    Unsubscribe();
                                    _started = false;
                                    return;
                                }

                                RaiseOnFinish(_hndl, _type, Error.OK, true);
                            }

                            _started = false;
                            if (_type == LoadType.DriveFOEFirmware || _type == LoadType.PAL || _type == LoadType.SIL)
                            {
                                TmSyncStart();
                            }
                        }
                        else
                        {
                            // A dictionary is set but the type is neither user-file mode, so the
                            // common finish sequence runs.
                            if (_srv != null)
                            {
                                _srv.Dispose();
                                _srv = null;
                            }

                            _started = false;

                            if (_type != LoadType.Firmware && _type != LoadType.DriveFOEFirmware &&
                                _type != LoadType.PAL && _type != LoadType.SIL)
                            {
                                try
                                {
                                    RaiseOnInternalFinish(_hndl, _type, Error.OK);
                                }
                                catch (Exception ex)
                                {
                                    var be = ex as MMCException;
                                    if (_type == LoadType.Personality)
                                    {
                                        RaiseOnFinish(_hndl, _type, (be != null ? Error.ConnectionError : Error.InvalidDrivePersonality), false);
                                    }
                                    Unsubscribe();
                                    _started = false;
                                    return;
                                }

                                RaiseOnFinish(_hndl, _type, Error.OK, true);
                            }

                            _started = false;
                            if (_type == LoadType.DriveFOEFirmware || _type == LoadType.PAL || _type == LoadType.SIL)
                            {
                                TmSyncStart();
                            }
                        }
                    }
                    else
                    {
                        // No user-file dictionary: this is the common finish sequence. It releases
                        // the server, raises internal then public finish, or starts FOE polling.
                        if (_srv != null)
                        {
                            _srv.Dispose();
                            _srv = null;
                        }

                        _started = false;

                        if (_type != LoadType.Firmware && _type != LoadType.DriveFOEFirmware && _type != LoadType.PAL &&
                            _type != LoadType.SIL)
                        {
                            try
                            {
                                RaiseOnInternalFinish(_hndl, _type, Error.OK);
                            }
                            catch (Exception ex)
                            {
                                var be = ex as MMCException;
                                if (_type == LoadType.Personality)
                                {
                                    RaiseOnFinish(_hndl, _type, (be != null ? Error.ConnectionError : Error.InvalidDrivePersonality), false);
                                }
                                Unsubscribe();
                                _started = false;
                                return;
                            }

                            RaiseOnFinish(_hndl, _type, Error.OK, true);
                        }

                        _started = false;
                        if (_type == LoadType.DriveFOEFirmware || _type == LoadType.PAL || _type == LoadType.SIL)
                        {
                            TmSyncStart();
                        }
                    }
                    break;

                case "Failed":
                    // For multi-file transfers a failed file does not end the operation while more
                    // files remain. Download starts the next file and breaks out, and upload loops
                    // until one request is accepted. When none remain, the shared failure path
                    // below runs.
                    if (_userFiles != null)
                    {
                        if (_type == LoadType.DownloadUserFiles) //user files are downloading
                        {
                            _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferFailed;
                            if (_userFiles.CurrentFileVerifyAndIncrementIfNeed(_folder, _type))
                            {
                                _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferIsStarted;
                                try
                                {
                                    MMCConnection.DownloadUserFile(_hndl, _userFiles.CurrentFile, this);
                                }
                                catch
                                {
                                    _srv.Dispose();
                                    _srv = null;
                                    _started = false;
                                    _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferFailed;
                                    RaiseOnFinish(_hndl, _type, Error.TFTPError, true);
                                }
                                break;
                            }
                        }
                        else if (_type == LoadType.UploadUserFiles)
                        {
                            _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferFailed;
                            while (_userFiles.CurrentFileVerifyAndIncrementIfNeed(_folder, _type))
                            {
                                _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferIsStarted;
                                try
                                {
                                    MMCConnection.UploadUserFile(_hndl, _userFiles.CurrentFile, this);
                                    return;
                                }
                                    //make another try
                                catch
                                {
                                    _userFiles.CurrentFileTransferStatus = UserFileTransferStatus.TransferFailed;
                                }
                            }
                        }
                    }

                    // The TFTP error is stored on the connection before any notification, so
                    // handlers can read it. The internal finish then runs before the public
                    // finish, both with DataTransferError.
                    MMCConnection.SetLastTftpError(ConnectionHandle, status.Error);
                    _srv.Dispose();
                    _srv = null;
                    RaiseOnInternalFinish(_hndl, _type, Error.DataTransferError);
                    _started = false;
                    RaiseOnFinish(_hndl, _type, Error.DataTransferError, true);
                    break;
            }
        }

        #endregion

        #region FOTA operations
        /// <summary>
        /// Runs every second on a timer thread while FOE polling is active. A library error stops
        /// polling, passes a null status to the callback if the operation was still started, and
        /// raises ConnectionError. wasPolling, read under the lock, lets only the tick that
        /// actually stopped the timer raise it.
        /// </summary>
        void tm_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Get current FOE status
            FOEStatus FOEStatus = new FOEStatus();
            try
            {
                MMCConnection.GetFOEStatus(_hndl, out FOEStatus);
            }
            catch (MMCException ex)
            {
                // An MMCException that carries MMC_LIB_OK is not treated as an error.
                if ((uint)ex.LibraryError != (uint)LibraryErrors.MMC_LIB_OK)
                {
                    // Error occurred
                    bool wasPolling;
                    lock (syncRoot)
                    {
                        wasPolling = _tm != null;
                        TmSyncStop();
                        FOEStatus = null;
                        if (_foeStatus != null && _started)
                        {
                            _foeStatus(ref FOEStatus);
                        }
                        _started = false;
                    }
                    if (wasPolling)
                    {
                        RaiseOnFinish(_hndl, _type, Error.ConnectionError, true);
                    }
                }
            }

            // check FOE Status here
            if (_foeStatus != null)
                _foeStatus(ref FOEStatus);
            // A progress value of 0 counts as completion: polling stops and the operation finishes
            // with OK.
            if (FOEStatus != null && FOEStatus.ucProgress == 0)
            {
                TmSyncStop();
                // callback that process is finished
                _started = false;
                RaiseOnFinish(_hndl, _type, Error.OK, true);
            }
        } 
        #endregion
        #region TIMERS

        private void TmSyncStart()
        {
            lock (syncRoot)
            {
                // Ticks every 1000 ms and repeats, since AutoReset defaults to true, until
                // TmSyncStop disposes the timer.
                _tm = new Timer();
                _tm.Interval = 1000;
                _tm.Elapsed += tm_Elapsed;
                _tm.Enabled = true;
                _tm.Start();
            }
        }

        private void TmSyncStop()
        {
            lock (syncRoot)
            {
                // Does nothing if polling is already stopped, so either a completion tick or an
                // error tick can call it.
                if (_tm != null)
                {
                    _tm.Stop();
                    _tm.Dispose();
                    _tm = null;
                }
            }
        }

        #endregion

        /// <summary>
        /// Handles each firmware stage report from the device. Every call resets _datasize and
        /// shuts down all three timers, then arms a fresh timeout: the longer one for DataTransfer
        /// and Burning, the shorter one for Resetting, ImageLoading and ImageChecking.
        /// ImageLoadFinished finishes the Firmware operation with OK and returns without a progress
        /// event. Stages not listed get no timeout but still raise progress.
        /// </summary>
        public void ChangeDownloadStage(int comHandle, LoadType type, uint dataSize, Stage stage)
        {
            MMCDebugLogger.Debug(string.Format("Change Download Stage {0}", stage));

            _lastStage = stage;
            _datasize = 0;
            // The stage timer must be disposed, not just stopped, because StartStageTimer creates
            // a timer only when none exists. A kept timer would keep the previous stage's
            // interval.
            FinishInitFwTimer();
            StopStageProgressTimer();
            FinishStageTimer();

            switch (stage)
            {
                case Stage.DataTransfer:
                    StartStageTimer(DataTransferStageTimeout);
                    break;
                case Stage.Burning:
                    StartStageTimer(DataTransferStageTimeout);
                    break;
                case Stage.Resetting:
                    StartStageTimer(StageTimeout);
                    break;
                case Stage.ImageLoading:
                    StartStageTimer(StageTimeout);
                    break;
                case Stage.ImageChecking:
                    StartStageTimer(StageTimeout);
                    break;
                case Stage.ImageLoadFinished:
                    FinishStageProgressTimer();
                    RaiseOnInternalFinish(comHandle, LoadType.Firmware, Error.OK);
                    RaiseOnFinish(_hndl, LoadType.Firmware, Error.OK, true);
                    return;
            }

            RaiseOnProgress(comHandle, type, dataSize, stage);

            if (stage != Stage.DataTransfer)
            {
                StartStageProgressTimer();
            }
        }

        /// <summary>
        /// Handles a failure reported by the device. All firmware timers are disposed, then
        /// internal and public finish are raised as Firmware with the given error, and handlers are
        /// detached.
        /// </summary>
        public void AcceptDownloadError(int comHandle, Error error)
        {
            MMCDebugLogger.Debug(string.Format("Download Error {0}", error));

            FinishInitFwTimer();
            FinishStageProgressTimer();
            FinishStageTimer();
            RaiseOnInternalFinish(comHandle, LoadType.Firmware, error);
            RaiseOnFinish(comHandle, LoadType.Firmware, error, true);
        }

        private void StartStageProgressTimer()
        {
            // Reuses the existing 500 ms timer if there is one, so restarting keeps the same
            // Elapsed subscription.
            if (_stageProgressTimer == null)
            {
                _stageProgressTimer = new Timer(500);
                _stageProgressTimer.Elapsed += OnStageProgressTimerElapsed;
            }
            _stageProgressTimer.Start();
        }

        private void StopStageProgressTimer()
        {
            // Stops the timer but keeps it for reuse. FinishStageProgressTimer disposes it
            // instead.
            if (_stageProgressTimer != null)
            {
                _stageProgressTimer.Stop();
            }
        }

        private void FinishStageProgressTimer()
        {
            if (_stageProgressTimer != null)
            {
                _stageProgressTimer.Stop();
                _stageProgressTimer.Dispose();
                _stageProgressTimer = null;
            }
        }

        private Boolean IsStageTimerInProgress()
        {
            return _stageProgressTimer != null && _stageProgressTimer.Enabled;
        }

        private void OnStageProgressTimerElapsed(object sender, ElapsedEventArgs e)
        {
            UpdateDatasize();
            RaiseOnProgress(_hndl, LoadType.Firmware, _datasize, _lastStage);

            if (_lastStage == Stage.Burning && MMCConnection.IsLittleEndianConnetion(_hndl) && !MMCConnectionStatics.PingHost(_hndl, 2000, 2))
            {
                RaiseOnFinish(_hndl, LoadType.Firmware, Error.LossOfConnectionError, true);
            }
        }

        private void UpdateDatasize()
        {
            // Cycles from 1 to 100 and wraps: 99 becomes 100, then 100 becomes 1, so receivers see
            // a moving value rather than a real percentage.
            if (_datasize < 100)
            {
                _datasize++;
            }
            else
            {
                _datasize = 1;
            }
        }

        protected void StartInitFwTimer()
        {
            // Resets the stage so the 60000 ms (60 s) check can tell whether any stage report
            // arrived. ChangeDownloadStage disposes this timer on the first report.
            _lastStage = Stage.Undefined;
            _initFwTimer = new Timer(60000);
            _initFwTimer.Elapsed += OnInitFwTimerElapsed;
            _initFwTimer.Start();
        }

        private void FinishInitFwTimer()
        {
            if (_initFwTimer != null)
            {
                _initFwTimer.Stop();
                _initFwTimer.Dispose();
                _initFwTimer = null;
            }
        }

        private void OnInitFwTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // If no stage was reported within 60 s, the server is stopped (not disposed), all
            // firmware timers are disposed, and TFTPStageTimeout is raised.
            if (_lastStage == Stage.Undefined)
            {
                if (_srv != null)
                {
                    _srv.StopServer();
                }
                _started = false;
                FinishInitFwTimer();
                FinishStageProgressTimer();
                FinishStageTimer();
                RaiseOnFinish(_hndl, LoadType.Firmware, Error.TFTPStageTimeout, true);
            }
        }

        private void StartStageTimer(uint stageTimeout)
        {
            // Creates the timer only when none exists. ChangeDownloadStage disposes any old one
            // first, so the new interval takes effect.
            if (_stageTimer == null)
            {
                _stageTimer = new Timer(stageTimeout);
                _stageTimer.Elapsed += OnStageTimerElapsed;
            }
            _stageTimer.Start();
        }

        private void StopStageTimer()
        {
            if (_stageTimer != null)
            {
                _stageTimer.Stop();
            }
        }

        private void FinishStageTimer()
        {
            if (_stageTimer != null)
            {
                _stageTimer.Stop();
                _stageTimer.Dispose();
                _stageTimer = null;
            }
        }

        private void OnStageTimerElapsed(object sender, ElapsedEventArgs e)
        {
            if (_srv != null)
            {
                _srv.StopServer();
            }
            _started = false;
            FinishInitFwTimer();
            FinishStageProgressTimer();
            // The stage timer is only stopped here. The next ChangeDownloadStage disposes it.
            StopStageTimer();

            var error = Error.OK;
            // Reports the stage that was expected next rather than the one that stalled. For
            // example, timing out in DataTransfer gives BurningStageTimeout, and in Undefined
            // gives ResetStageTimeout. Stages not listed leave Error.OK, which is the value passed
            // to RaiseOnFinish.
            switch (_lastStage)
            {
                case Stage.Undefined:
                    error = Error.ResetStageTimeout;
                    break;
                case Stage.Resetting:
                    error = Error.TFTPStageTimeout;
                    break;
                case Stage.DataTransfer:
                    error = Error.BurningStageTimeout;
                    break;
                case Stage.Burning:
                    error = Error.LoadingImageTimeout;
                    break;
                case Stage.ImageLoading:
                    error = Error.LoadingImageCheckingTimeout;
                    break;
                case Stage.ImageChecking:
                    error = Error.LoadingImageFinishTimeout;
                    break;
            }
            if (error != Error.OK)
            {
                MMCDebugLogger.Debug(string.Format("Stage Timer Elapsed {0}", error));
            }

            RaiseOnFinish(_hndl, LoadType.Firmware, error, true);
        }
    }
}
