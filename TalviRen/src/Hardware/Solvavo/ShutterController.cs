/*
 * Drives a four-shutter assembly through aux packet sessions. Main-board commands go to
 * FlapperMainController over the control-board session, and per-shutter motor commands go to a
 * direct motor-board session when MCConnectDirect has opened one, otherwise over that same
 * control-board session. Callers connect with ConnectSerial or ConnectTcp first, which by default
 * reads status right away and disconnects again if that read fails. Status reads fill the public
 * Shutter, ShutterStatus, MainBoardState and MainBoardOperation fields, and the overall-state
 * methods derive one ShutterOverallState from them. Most motor commands return the raw reply data
 * bytes for the caller to decode, for example with MCResponseToString.
 */
using System;
using System.Linq;
using System.Text;
using TalviRen.Datastruct;
using System.Diagnostics;
using NLog;

namespace TalviRen.Hardware.Solvavo
{
    /// <summary>
    /// Per-shutter states; Unknown is the reset value that ClearAllStatus writes into every slot.
    /// </summary>
    public enum ShutterSingleState
    {
        /// <summary>
        /// 0xfffdff lies outside 0–255, so it can never equal a value cast from a single status
        /// byte.
        /// </summary>
        ShutterNotPresent = 0xfffdff,

        Open = 0x02,
        Closed = 0x04,
        Opening = 0x0a,
        Closing = 0x0c,
        InBetween = 0x0e,
        Error = 0x10,
        ErrorComm = 0x11,
        ErrorMotorFault = 0x12,
        ErrorTimeoutFindingSwitch = 0x13,
        ErrorInvalidSwitchState = 0x14,
        SingleInstalledNotUsed = 0x20,


        Unknown = 0xff,
    }




    public class ShutterController
    {
        /// <summary>
        /// Passed as the data-length argument to both sessions this class creates itself.
        /// </summary>
        private const int MaxAllowedDataLength = 16; //max size of an aux response

        public const byte POS_CLOSE = 0;
        public const byte POS_OPEN = 1;


        private Logger _log = LogManager.GetCurrentClassLogger();

        //This calls the aux comm, and is only needed when using multiple threads
        public Action<Action> RunOnCommThread = (Action action) => action();

        /// <summary>
        /// Four cached states indexed 0–3, written for all shutters by GetAllShutterStates and for
        /// one shutter by MCGetStatus.
        /// </summary>
        public ShutterSingleState[] Shutter = new ShutterSingleState[4];

        /// <summary>
        /// Filled with objects in the constructor before ClearAllStatus writes their Limits.
        /// </summary>
        public ShutterAxisStatus[] ShutterStatus = new ShutterAxisStatus[4];

        /// <summary>
        /// Cached from byte 0 of the FLM_STATUS reply and read by GetOverallShutterState only once
        /// the operation is idle or stopped.
        /// </summary>
        public ShutterMainState MainBoardState = ShutterMainState.FLM_STATE_UNKNOWN;

        /// <summary>
        /// Cached from byte 1 of the FLM_STATUS reply; GetOverallShutterState checks it before
        /// MainBoardState.
        /// </summary>
        public ShutterMainOperation MainBoardOperation = ShutterMainOperation.FLM_OP_IDLE;


        /// <summary>
        /// A supplied session is used as given, without the timeout, retry and sender-check
        /// settings applied to a session built here.
        /// </summary>
        public ShutterController(AuxCommSession aux = null)
        {

            for(int i = 0; i < this.ShutterStatus.Length; i++)
            {
                this.ShutterStatus[i] = new ShutterAxisStatus();
            }

            // Runs after the loop because it writes Limits on every ShutterStatus element.
            this.ClearAllStatus();

            if (aux != null)
            {
                _controlBoardComm = aux;
            }
            else
            { 
                _controlBoardComm = new AuxCommSession(true, MaxAllowedDataLength, "");
                // The 4000 ms read timeout and two retries apply only to the session built here; a
                // direct motor session from MCConnectDirect uses 200 ms.
                _controlBoardComm.PacketReadTimeoutMsec = 4000; //because shutters are slow
                _controlBoardComm.NumRetries = 2;
                _controlBoardComm.VerifyResponseSenderAddress = false;
            }
        }

        public bool IsConnected
        {
            get
            {
                return _controlBoardComm.IsConnected;
            }
        }

        /// <summary>
        /// Reports the direct motor session when one exists, otherwise the control-board session,
        /// so it matches IsConnected until MCConnectDirect is called.
        /// </summary>
        public bool IsMCConnected
        {
            get
            {
                return _motorBoardComm.IsConnected;
            }
        }

        private AuxCommSession _controlBoardComm;

        /// <summary>
        /// Set by MCConnectDirect and set back to null by MCDisconnect.
        /// </summary>
        private AuxCommSession _motorBoardCommDirect = null;

        /// <summary>
        /// Every MC* command goes through this property, so opening or closing the direct session
        /// reroutes all of them with no other change.
        /// </summary>
        private AuxCommSession _motorBoardComm
        {
            get
            {
                if (_motorBoardCommDirect != null)
                    return _motorBoardCommDirect;

                return _controlBoardComm;
            }
        }


        /// <summary>
        /// Reads fresh status from the board first, so it throws on a comm failure instead of using
        /// cached values. A busy operation decides the answer by itself, e.g. FLM_OP_WAITOPENB
        /// gives Opening whatever the state; only FLM_OP_IDLE or FLM_OP_STOP lead on to
        /// MainBoardState, where FLM_STATE_BETWEEN gives PartlyOpen.
        /// </summary>
        public ShutterOverallState GetOverallShutterState()
        {
            this.GetAllShutterStates();

            //---------------------------------------------------------------------
            // If controller is in a busy state, return one of the BUSY states
            //---------------------------------------------------------------------
            switch (this.MainBoardOperation)
            {
                case ShutterMainOperation.FLM_OP_IDLE:
                case ShutterMainOperation.FLM_OP_STOP:
                    //--------------------------
                    // continue to below...
                    //--------------------------
                    break;
                case ShutterMainOperation.FLM_OP_RECOVER:
                case ShutterMainOperation.FLM_OP_ERRLOCK:
                    return ShutterOverallState.Error;

                case ShutterMainOperation.FLM_OP_OPENA:
                case ShutterMainOperation.FLM_OP_WAITOPENA:
                case ShutterMainOperation.FLM_OP_OPENB:
                case ShutterMainOperation.FLM_OP_WAITOPENB:
                case ShutterMainOperation.FLM_OP_PAUSEOPENED:
                    return ShutterOverallState.Opening;

                case ShutterMainOperation.FLM_OP_CLOSEB:
                case ShutterMainOperation.FLM_OP_WAITCLOSEB:
                case ShutterMainOperation.FLM_OP_CLOSEA:
                case ShutterMainOperation.FLM_OP_WAITCLOSEA:
                case ShutterMainOperation.FLM_OP_PAUSECLOSED:
                    return ShutterOverallState.Closing;
            }


            //---------------------------------------------------------------------
            // If controller is Idle, based on controller mode, return:
            //      FLS_MODE_CLOSED   -> ShutterOverallState.Closed
            //      FLS_MODE_OPEN     -> ShutterOverallState.Open
            //      FLS_MODE_BETWEEN  -> ShutterOverallState.PartlyOpen
            //      FLS_MODE_UNKNOWN  -> ShutterOverallState.Error
            //      FLS_MODE_ERR      -> ShutterOverallState.Error
            //---------------------------------------------------------------------
            if(this.MainBoardOperation == ShutterMainOperation.FLM_OP_IDLE ||
                this.MainBoardOperation == ShutterMainOperation.FLM_OP_STOP)
            {
                switch (this.MainBoardState)
                {
                    case ShutterMainState.FLM_STATE_CLOSED:
                        return ShutterOverallState.Closed;
                    case ShutterMainState.FLM_STATE_OPEN:
                        return ShutterOverallState.Open;
                    case ShutterMainState.FLM_STATE_BETWEEN:
                        return ShutterOverallState.PartlyOpen;
                    case ShutterMainState.FLM_STATE_UNKNOWN:
                    case ShutterMainState.FLM_STATE_ERR:
                        return ShutterOverallState.Error;
                }
            }


            // Reached for any operation or state value that no case names, such as 0xff, so
            // unrecognized bytes count as Error.
            return ShutterOverallState.Error;
        }

        /// <summary>
        /// old code here for backup reasons
        /// </summary>
        public ShutterOverallState GetOverallShutterStateOld()
        {
            this.GetAllShutterStates();

            // Checked first because an all-ShutterNotPresent array would also pass the Open and
            // Closed tests below.
            if (this.AllShuttersInState(ShutterSingleState.ShutterNotPresent))
                return ShutterOverallState.Error;

            if (this.AllShuttersInState(ShutterSingleState.Open, ShutterSingleState.ShutterNotPresent))
                return ShutterOverallState.Open;
            if (this.AllShuttersInState(ShutterSingleState.Closed, ShutterSingleState.ShutterNotPresent))
                return ShutterOverallState.Closed;

            if (this.AllShuttersInState(ShutterSingleState.Closed, ShutterSingleState.Open, ShutterSingleState.Opening,
                ShutterSingleState.ShutterNotPresent))
                return ShutterOverallState.Opening;
            if (this.AllShuttersInState(ShutterSingleState.Closed, ShutterSingleState.Open, ShutterSingleState.Closing,
                ShutterSingleState.ShutterNotPresent))
                return ShutterOverallState.Closing;

            //This is helpful: any collection of open/closed/inbetween is considered inbetween (partly open--"isolation" state"), unles an error
            //occurs in one of the shutters.
            if (this.AllShuttersInState(ShutterSingleState.Open, ShutterSingleState.Closed,
                ShutterSingleState.InBetween))
                return ShutterOverallState.PartlyOpen;

            return ShutterOverallState.Error;
        }

        /// <summary>
        /// Reads only the cached Shutter array, with no hardware call; true when every entry is one
        /// of validStates, and false when no states are given, as long as Shutter has any entries.
        /// </summary>
        public bool AllShuttersInState(params ShutterSingleState[] validStates)
        {
            foreach(ShutterSingleState shutter in this.Shutter)
            {
                bool found = false;

                foreach(ShutterSingleState state in validStates)
                {
                    if(shutter == state)
                    {
                        found = true;
                        break;
                    }
                }

                if (!found)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Connects only the control-board session; the direct motor session is opened separately
        /// by MCConnectDirect.
        /// </summary>
        public void ConnectSerial(string comPort, bool retrieveShutterState = true)
        {
            _controlBoardComm.Connect(comPort);
            PostConnectCommon(retrieveShutterState);
        }

        public void ConnectTcp(string ipAddress, int port, bool retrieveShutterState = true)
        {
            _controlBoardComm.ConnectTcp(ipAddress, port);
            PostConnectCommon(retrieveShutterState);
        }

        /// <summary>
        /// With retrieveShutterState false no status is read, so the connection stays open even
        /// when the controller can't answer yet.
        /// </summary>
        private void PostConnectCommon(bool retrieveShutterState)
        {
            //Now, for general flexibility: it may be impossible to read the controller state. We don't
            //all the time want to throw an exception, because maybe the controller is busy.
            if (retrieveShutterState)
            {
                try
                {
                    this.GetAllShutterStates();
                }
                catch (Exception)
                {
                    //Why do we have this? So that a caller can provide false to retrieveShutterStatus, which prevents an exception because
                    //it doesn't proactively disconnect.
                    this.Disconnect();
                    // Rethrows the original exception after disconnecting, so the caller sees the
                    // status-read error with the session already closed.
                    throw;
                }
            }
        }

        /// <summary>
        /// Swallows any error from the session and closes only the control-board session;
        /// MCDisconnect handles the direct motor session.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                _controlBoardComm.Disconnect();
            }
            catch { }
        }

        //---------------------------------------------------------------------
        // Commands sent to the Control Board
        //---------------------------------------------------------------------

        public string GetVersion()
        {
            this._log.Info("Send: FLM_GET_VERSION");

            // The last argument is the expected reply length, the same slot the limit methods fill
            // from their responseSize variable; here it is 4 bytes.
            AuxPacket response = _controlBoardComm.SendReceiveRetry(AuxAddress.FlapperMainController, ShutterMainCommand.FLM_GET_VERSION, 4);
            return (AuxVersion.FromPacket(response)).ToString();
        }

        public void OpenAll()
        {
            this._log.Info("Send: FLM_OPEN");
            // Command verification is turned off for this one send and restored in finally, so an
            // exception doesn't leave it off for later commands; CloseAll does the same.
            bool oldSetting = this._controlBoardComm.VerifyResponseCommand;
            this._controlBoardComm.VerifyResponseCommand = false;

            try
            {
                this._controlBoardComm.SendReceiveRetry(AuxAddress.FlapperMainController, ShutterMainCommand.FLM_OPEN, 1);
            }
            finally
            {
                this._controlBoardComm.VerifyResponseCommand = oldSetting;
            }
        }
        public void CloseAll()
        {
            this._log.Info("Send: FLM_CLOSE");

            bool oldSetting = this._controlBoardComm.VerifyResponseCommand;
            this._controlBoardComm.VerifyResponseCommand = false;

            try
            {
                this._controlBoardComm.SendReceiveRetry(AuxAddress.FlapperMainController, ShutterMainCommand.FLM_CLOSE, 1);
            }
            finally
            {
                this._controlBoardComm.VerifyResponseCommand = oldSetting;
            }
        }

        public void StopAll()
        {
            this._log.Info("Send: FLM_STOP");
            // Unlike OpenAll and CloseAll, this and the other main-board commands keep the
            // session's current verification setting.
            this._controlBoardComm.SendReceiveRetry(AuxAddress.FlapperMainController, ShutterMainCommand.FLM_STOP, 1);
        }

        public void ResetFaults()
        {
            this._log.Info("Send: FLM_RESET");
            this._controlBoardComm.SendReceiveRetry(AuxAddress.FlapperMainController, ShutterMainCommand.FLM_RESET, 1);
        }

        public void RestoreDefaults()
        {
            this._log.Info("Send: FLM_RESTOREDFLTS");

            this._controlBoardComm.SendReceiveRetry(AuxAddress.FlapperMainController, ShutterMainCommand.FLM_RESTOREDFLTS, 1);
        }

        /// <summary>
        /// Relevant exceptions:
        ///     Timeout waiting for reply
        /// </summary>
        public void GetAllShutterStates()
        {
            // Reply layout by index: 0 main state, 1 main operation, then one byte per shutter at
            // 2–5 in array order. Each shutter byte is decoded twice, into ShutterStatus and into
            // Shutter, so both arrays describe the same reply.
            AuxPacket response =
                _controlBoardComm.SendReceiveRetry(AuxAddress.FlapperMainController,
                    ShutterMainCommand.FLM_STATUS, 6);
    
            byte mainControllerFaultStatus = response.DataBytes[0];
            byte mainControllerOpStatus = response.DataBytes[1];

            this.MainBoardState = (ShutterMainState)mainControllerFaultStatus;
            this.MainBoardOperation = (ShutterMainOperation)mainControllerOpStatus;

            this.ShutterStatus[0] = ShutterAxisStatus.FromSingleByte(response.DataBytes[2]);
            this.ShutterStatus[1] = ShutterAxisStatus.FromSingleByte(response.DataBytes[3]);
            this.ShutterStatus[2] = ShutterAxisStatus.FromSingleByte(response.DataBytes[4]);
            this.ShutterStatus[3] = ShutterAxisStatus.FromSingleByte(response.DataBytes[5]);

            this.Shutter[0] = ShutterMainBoard.ByteToShutterState(response.DataBytes[2]);
            this.Shutter[1] = ShutterMainBoard.ByteToShutterState(response.DataBytes[3]);
            this.Shutter[2] = ShutterMainBoard.ByteToShutterState(response.DataBytes[4]);
            this.Shutter[3] = ShutterMainBoard.ByteToShutterState(response.DataBytes[5]);
        }

        /// <summary>
        /// cleares all the cached status
        /// </summary>
        public void ClearAllStatus()
        {
            // 0xff goes into each cached main-board and limit field, and Shutter gets Unknown,
            // until the next status read overwrites them.
            this.MainBoardState = (ShutterMainState)0xff;
            this.MainBoardOperation = (ShutterMainOperation)0xff;

            this.ShutterStatus[0].Limits = (ShutterAxisLimitState)0xff;
            this.ShutterStatus[1].Limits = (ShutterAxisLimitState)0xff;
            this.ShutterStatus[2].Limits = (ShutterAxisLimitState)0xff;
            this.ShutterStatus[3].Limits = (ShutterAxisLimitState)0xff;

            this.Shutter[0] = ShutterSingleState.Unknown;
            this.Shutter[1] = ShutterSingleState.Unknown;
            this.Shutter[2] = ShutterSingleState.Unknown;
            this.Shutter[3] = ShutterSingleState.Unknown;
        }

        /// <summary>
        /// There's a single comm object, and it's used for both the shutter control board and the motor controllers
        /// </summary>
        public string GetCommStatsString()
        {
            // Returns only the control-board session's counters; traffic on a direct motor session
            // opened by MCConnectDirect isn't counted here.
            return this._controlBoardComm.GetCommStatsString();
        }


        /// <summary>
        /// Sends FLM_PROGRAMMER_ENABLE one byte at a time without reading any reply, then kills the
        /// control-board connection. An exception from any byte but the last propagates and skips
        /// KillConnection; one from the last byte is only written to Trace.
        /// </summary>
        public void PrepareForReprogramming()
        {
            this._log.Info("Send: PROGRAMMER_ENABLE");
            AuxPacket sendPacket =
                new AuxPacket(AuxAddress.Computer, AuxAddress.FlapperMainController, ShutterMainCommand.FLM_PROGRAMMER_ENABLE);
            
            
            byte[] bytes = sendPacket.ToBytes().ToArray();

            //We need to handle the last byte using the "kill" function" in case the programmer is already running.
            //i.e., if we send the last byte using the most graceful method, it may attempt to respond and freak out.
            for (int i = 0; i < bytes.Length - 1; i++) //During upgrade, we'll be switching firmwares, so give plenty of time to receive reply
            {
                _controlBoardComm.WriteByte(bytes[i]);
            }

            try
            {
                _controlBoardComm.WriteByte(bytes[bytes.Length - 1]);
            }
            catch (Exception e)
            {
                System.Diagnostics.Trace.WriteLine("Warning: last byte in PrepareForReprogramming() threw: " + e.ToString());
            }

            _controlBoardComm.KillConnection();
        }

        //---------------------------------------------------------------------
        // Commands sent directly to the Motor Controller
        //---------------------------------------------------------------------

        public void MCConnectDirect(string comPort)
        {
            // Opens a second session for the motor boards with a 200 ms read timeout and two
            // retries; from then on _motorBoardComm returns it instead of the control-board
            // session.
            this._motorBoardCommDirect =
                new AuxCommSession(false, ShutterController.MaxAllowedDataLength, "");
            this._motorBoardCommDirect.PacketReadTimeoutMsec = 200;
            this._motorBoardCommDirect.NumRetries = 2;
            this._motorBoardCommDirect.Connect(comPort);
        }

        public void MCDisconnect()
        {
            if(this._motorBoardCommDirect != null)
            {
                try
                {
                    this._motorBoardCommDirect.Disconnect();
                }
                catch { }
            }

            // Cleared even when Disconnect threw, so MC* commands fall back to the control-board
            // session.
            this._motorBoardCommDirect = null;
        }

        public byte[] MCOpen(ShutterAddress address)
        {
            this._log.Info("Send: FLX_OPEN " + address.ToString());

            // ShutterAddress is cast straight to AuxAddress, so both enums must give each shutter
            // the same number; the third argument is the expected reply length.
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_OPEN, 3);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCOpenWithTimeout(ShutterAddress address, int timeoutMsec)
        {
            this._log.Info("Send: FLX_OPEN " + address.ToString() + ", timeout after " + timeoutMsec.ToString() + " msec");

            // Adds a 4-byte little-endian timeout to the same FLX_OPEN command; 5000 ms is sent as
            // 88 13 00 00.
            EndianStructBuilder builder = new EndianStructBuilder(Endianness.LittleEndian);
            builder.AddInt32(timeoutMsec);



            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_OPEN, 3, builder.GetBytes());
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCClose(ShutterAddress address)
        {
            this._log.Info("Send: FLX_CLOSE " + address.ToString());
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_CLOSE, 3);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCCloseWithTimeout(ShutterAddress address, int timeoutMsec)
        {
            this._log.Info("Send: FLX_CLOSE " + address.ToString() + ", timeout after " + timeoutMsec.ToString() + " msec");

            EndianStructBuilder builder = new EndianStructBuilder(Endianness.LittleEndian);
            builder.AddInt32(timeoutMsec);

            // Same payload layout as MCOpenWithTimeout, sent with FLX_CLOSE.
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_CLOSE, 3, builder.GetBytes());
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        

        public byte[] MCStop(ShutterAddress address)
        {
            this._log.Info("Send: FLX_STOP " + address.ToString());
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_STOP, 3);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCResetFault(ShutterAddress address)
        {
            this._log.Info("Send: FLX_RESET " + address.ToString());
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_RESET, 3);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCDisableCurrentLimits(ShutterAddress address)
        {
            this._log.Info("Send: FLX_CURRLIM " + address.ToString());

            AuxDataObject dataObject = new AuxDataObject();
            // Sends a zero 32-bit value with FLX_CURRLIM, the same command that MCSetCurrentLimit
            // sends with a milliamp value.
            dataObject.aLittleEndian32 = 0;

            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_CURRLIM, 3, dataObject.GetBytes());
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCGetStatus(ShutterAddress address)
        {
            byte[] returnData = null;
            // RunOnCommThread must finish the action before returning, because returnData is read
            // right afterwards; the default delegate runs it inline on the calling thread.
            RunOnCommThread(() => { 
                AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_STATUS, 3);
                // Shutter addresses map to array slots by subtracting 0x18, e.g. 0x1A goes to
                // Shutter[2]; an address outside 0x18–0x1B throws IndexOutOfRangeException.
                this.Shutter[(int)address - 0x18] = ShutterAxisBoard.MCBytesToShutterState(response.DataBytes.ToArray());
                returnData = response.DataBytes.ToArray();
            });

            return returnData;
        }

        public byte[] MCGetAdc(ShutterAddress address)
        {
            // Three lengths are passed instead of one, using the array overload of
            // SendReceiveRetry that MCGetPositions also uses.
            int[] responseSizes = new int[3] { 3, 4, 6 };

            //special exception handled in comm code because it's a sequential response
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_ADC, responseSizes);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public void MCReboot(ShutterAddress address)
        {
            this._log.Info("Send: CMD_FORCE_RESET " + address.ToString());
            //Special: this doesn't respond. We specifically designed it this way so that it's clear it's not a "raw firmware/programmer command".
            _motorBoardComm.SendPacket(AuxAddress.Computer, (AuxAddress)address, ShutterAxisCommand.CMD_FORCE_RESET, 1);
        }

        public byte[] MCRestoreDefaults(ShutterAddress address)
        {
            this._log.Info("Send: CMD_RESTOREDFLTS " + address.ToString());

            AuxPacket response = null;

            response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.CMD_RESTOREDFLTS, 3);


            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCGetVersion(ShutterAddress address)
        {
            byte[] returnData = null;
            RunOnCommThread(() =>
            {
                this._log.Info("Send: FLX_GET_VERSION " + address.ToString());

                // Wrapped in RunOnCommThread like MCGetStatus, so the same completion rule
                // applies; the expected reply is 7 bytes.
                AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_GET_VERSION, 7);
                returnData = response.DataBytes.ToArray();
            });
            return returnData;
        }

        public byte[] MCGetSpeed(ShutterAddress address)
        {
            this._log.Info("Send: FLX_SPEED" + address.ToString());

            // FLX_SPEED without a payload reads the speed (4-byte reply); MCSetSpeed sends the
            // same command with a one-byte percentage and expects 3 bytes. TIMEOUT, CURRLIM and
            // POSITION follow the same read/set split, chosen by whether a payload is sent.
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_SPEED, 4);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCSetSpeed(ShutterAddress address, byte speedPercent)
        {
            this._log.Info("Send: FLX_SPEED " + speedPercent.ToString() + ", " + address.ToString());
            
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_SPEED, 3, speedPercent);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCGetTimeout(ShutterAddress address)
        {
            this._log.Info("Send: FLX_TIMEOUT " + address.ToString());
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_TIMEOUT, 6);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCSetTimeout(ShutterAddress address, int timeoutMsec)
        {
            this._log.Info("Send: FLX_TIMEOUT " + timeoutMsec.ToString() + ", " + address.ToString());

            EndianStructBuilder builder = new EndianStructBuilder(Endianness.LittleEndian);
            builder.AddInt32(timeoutMsec);
            byte[] payloadData = builder.GetBytes();

            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_TIMEOUT, 3, payloadData);
            // The first data byte is the command result; any value other than CMD_ACKED throws,
            // and a byte with no enum name appears as its number in the message.
            ShutterCommandResult result = (ShutterCommandResult)response.DataBytes[0];

            if (result != ShutterCommandResult.CMD_ACKED)
            {
                throw new Exception("Error setting limit timeout: " + result.ToString());
            }

            byte[] returnData = response.DataBytes.ToArray();
            return returnData;
        }

        public byte[] MCGetCurrentLimit(ShutterAddress address)
        {
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_CURRLIM, 6);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCSetCurrentLimit(ShutterAddress address, int limitMilliamps)
        {
            EndianStructBuilder builder = new EndianStructBuilder(Endianness.LittleEndian);
            builder.AddInt32(limitMilliamps);

            byte[] payloadData = builder.GetBytes();

            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_CURRLIM, 3, payloadData);
            ShutterCommandResult result = (ShutterCommandResult)response.DataBytes[0];

            if (result != ShutterCommandResult.CMD_ACKED)
            {
                throw new Exception("Error setting current limit: " + result.ToString());
            }

            byte[] returnData = response.DataBytes.ToArray();
            return returnData;
        }

        public ShutterPositionStatus MCGetPositions(ShutterAddress address)
        {
            int[] responseSizes = new int[2] { 3, 15 }; //the 3-byte response comes back first if there are position or limit issues

            ShutterPositionStatus result = null;
            // Runs through RunOnCommThread like MCGetStatus; result stays null unless the action
            // completes before this method returns.
            RunOnCommThread(() =>
            {
                //special exception handled in comm code because it's a sequential response
                AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_POSITION, responseSizes);
                result = ShutterPositionStatus.FromBytes(response.DataBytes);
            });
            return result;
        }

        public byte[] MCSetLimitsEnabled(ShutterAddress address, bool enableLimits)
        {
            // enableLimits true sends 0 and false sends 1 as a one-byte FLX_POSITION payload; the
            // same command is used by MCGetPositions (no payload) and MCSetLimitPosition (5
            // bytes).
            byte operation = 1;
            if (enableLimits)
                operation = 0;

            int responseSize = 3;

            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_POSITION, responseSize, operation);
            byte[] returnData = response.DataBytes.ToArray();

            return returnData;
        }

        public byte[] MCSetLimitPosition(ShutterAddress address, byte whichPosition, int position)
        {
            EndianStructBuilder builder = new EndianStructBuilder(Endianness.LittleEndian);
            // The payload is 5 bytes, the selector byte then a little-endian Int32; whichPosition
            // 1 with position 1000 gives 01 E8 03 00 00.
            builder.AddByte(whichPosition);
            builder.AddInt32(position);

            byte[] payloadData = builder.GetBytes();

           

            int responseSize = 3;
            AuxPacket response = _motorBoardComm.SendReceiveRetry((AuxAddress)address, ShutterAxisCommand.FLX_POSITION, responseSize, payloadData);

            byte[] returnData = response.DataBytes.ToArray();
            return returnData;
        }

        /// <summary>
        /// Used for executing rapid versioning commands--mainly for testing firmware robustness.
        /// </summary>
        public void MCSendGetVersionBlast(AuxAddress address, int repeatCount)
        {
            // All requests are sent before any reply is read; afterwards one reply per request is
            // read with a 200 ms wait and then discarded.
            for (int i = 0; i < repeatCount; i++)
            {
                _motorBoardComm.SendPacket(AuxAddress.Computer, address, ShutterAxisCommand.FLX_GET_VERSION);
            }

            //junk response packets will come
            for (int i = 0; i < repeatCount; i++)
            {
                try
                {
                    AuxPacket response = this._motorBoardComm.ReadNextValidPacket(200);
                }
                catch (Exception ex)
                {
                    // The wrapped exception gives the 1-based index of the reply that failed, e.g.
                    // "response 3 of 10".
                    throw new Exception(string.Format("Error while waiting for response {0} of {1}", (i + 1), repeatCount), ex);
                }
            }
        }

        public AuxPacket MCSendRawCommandAndPayload(AuxAddress address, byte[] cmdAndPayload)
        {
            // Byte 0 is taken as the command and the rest as payload: {0x05, 0x01, 0x02} gives
            // command 0x05 with payload {0x01, 0x02}, a single byte gives an empty payload, and an
            // empty array throws IndexOutOfRangeException.
            ShutterAxisCommand command = (ShutterAxisCommand)cmdAndPayload[0];
            byte[] payload = new byte[cmdAndPayload.Length - 1]; //-1 to subtract command byte, i.e., only payload

            for (int i = 1; i < cmdAndPayload.Length; i++)
            {
                payload[i - 1] = cmdAndPayload[i];
            }

            // Goes through SendReceiveVerified rather than SendReceiveRetry and returns the whole
            // packet, not just its data bytes.
            AuxPacket response =
              _motorBoardComm.SendReceiveVerified(address, command, null, payload);

            return response;
        }

        /// <summary>
        /// Builds a hex dump line, then one labelled line for each of the first three bytes that is
        /// present: result, operation and limit state. The prefixes CMD_ and FLX_ are cut from the
        /// enum names, and a byte with no enum name prints as its number. A 2-byte reply gives
        /// three lines.
        /// </summary>
        public static string MCResponseToString(byte[] bytes)
        {
            StringBuilder sb = new StringBuilder();

            sb.AppendLine(StringUtil.ToHexString(bytes));

            if (bytes.Length > 0)
            {
                string cmdResult = ((ShutterCommandResult)bytes[0]).ToString();

                if (cmdResult.StartsWith("CMD_"))
                    cmdResult = cmdResult.Substring(4);

                sb.AppendLine("Cmd:" + cmdResult);
            }

            if (bytes.Length > 1)
            {
                string cmdOperation = ((ShutterAxisOperation)bytes[1]).ToString();

                if (cmdOperation.StartsWith("FLX_"))
                    cmdOperation = cmdOperation.Substring(4);

                sb.AppendLine("Op: " + cmdOperation);
            }

            if (bytes.Length > 2)
            {
                string cmdLimits = ((ShutterAxisLimitState)bytes[2]).ToString();

                if (cmdLimits.StartsWith("FLX_"))
                    cmdLimits = cmdLimits.Substring(4);

                sb.AppendLine("Lim: " + cmdLimits);
            }

            return sb.ToString();
        }
    }
}
