/*
 * Talks to a four-shutter controller over a packet-based serial or TCP session. It reads the
 * shutters' status and reduces it to one overall state, sends open, close, stop and reset commands
 * to the whole controller, and sends per-shutter commands to the motor board. A connection is made
 * with ConnectSerial or ConnectTcp, which build a fresh control-board session and normally read
 * status right away. Every controller command after that uses that session. Per-shutter "MC"
 * commands go through _motorBoardComm, which uses the direct motor-board session while
 * MCConnectDirect has one open and otherwise uses the control-board session. GetAllShutterStates
 * and MCGetStatus both refresh the public Shutter array that the overall-state methods read.
 */
using System;
using System.Linq;
using System.Text;
using NLog;
using TalviRen;
using TalviRen.Datastruct;
using TalviRen.Hardware.Solvavo;


namespace VelriNor
{
    public class ShutterController
    {
        /// <summary>
        /// Overall state reported to callers by GetOverallShutterState and
        /// GetOverallShutterStateOld; Error is also the fallback for any status combination those
        /// methods do not map.
        /// </summary>
        public enum OverallShutterState { Open, Closed, Opening, Closing, Error, PartlyOpen };


        /// <summary>
        /// Created by PreConnectCommon and set back to null by Disconnect, so a null value means no
        /// connect call has happened since the last disconnect.
        /// </summary>
        private AuxCommSession _controlBoardComm = null;

        /// <summary>
        /// Chooses the session for every MC command on each access, so calling MCConnectDirect or
        /// MCDisconnect switches routing right away without any other change.
        /// </summary>
        private AuxCommSession _motorBoardComm
        {
            get
            {
                if (_motorBoardCommDirect != null)
                {
                    // Return direct connection to motor board (usually for firmware uploading)
                    return _motorBoardCommDirect;
                }
                else
                {
                    // Return comm session that is hosted through the control board
                    return _controlBoardComm;
                }
            }
        }

        private Logger _log = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// One entry per shutter, with index 0 to 3 for shutters A to D; it holds only the last
        /// state read, and nothing polls it in the background.
        /// </summary>
        public FlapperShutterState[] Shutter = new FlapperShutterState[4];
        /// <summary>
        /// Decoded per-shutter status bytes from GetAllShutterStates; unlike Shutter, the
        /// constructor does not set these entries, so they hold default values until the first
        /// status read.
        /// </summary>
        public FlapperAxisStatus[] ShutterStatus = new FlapperAxisStatus[4];
        /// <summary>
        /// Aggregate board state and current operation from the first two status bytes;
        /// GetOverallShutterState reads the operation first and uses the state only when the
        /// operation is UNKNOWN or IDLE.
        /// </summary>
        public FlapperMainState MainBoardState = FlapperMainState.UNKNOWN;
        public FlapperMainOperation MainBoardOperation = FlapperMainOperation.UNKNOWN;

        /// <summary>
        /// Stays null unless MCConnectDirect has opened a separate link to the motor board;
        /// MCDisconnect sets it back to null.
        /// </summary>
        private AuxCommSession _motorBoardCommDirect = null;


        // ==================================================
        // ShutterController()
        // ==================================================

        public ShutterController()
        {
            // Starts all four Shutter entries at UNKNOWN so the overall-state helpers see a
            // defined value before any status is read.
            SetAllShuttersUnknown();
        }


        // ==================================================
        // IsConnected
        // ==================================================
        public bool IsConnected
        {
            get
            {
                // Reports only the control-board session; a direct motor-board session does not
                // affect this value.
                return (_controlBoardComm != null && _controlBoardComm.IsConnected);
            }
        }

        // ==================================================
        // IsMCConnected
        // ==================================================
        public bool IsMCConnected
        {
            get
            {
                // Checks whichever session _motorBoardComm returns, so it reflects the direct link
                // when one exists and otherwise the control-board link.
                return (_motorBoardComm != null && _motorBoardComm.IsConnected);
            }
        }


        // ==================================================
        // GetOverallShutterState()
        // ==================================================
        public OverallShutterState GetOverallShutterState()
        {
            // (Request new shutter status.)
            GetAllShutterStates();


            // Use the aggregate main board states
            switch (MainBoardOperation)
            {
                // GetAllShutterStates runs first, so this needs a prior connect, and any failure
                // in the status exchange is passed on to the caller. An operation code that shows
                // a fault maps to Error, whatever the board-state byte says.
                case FlapperMainOperation.ERROR_NO_COMM_DATA:
                case FlapperMainOperation.ERROR_INCONSISTENT_POSITIONS:
                    return OverallShutterState.Error;

                // Any opening operation, whether for all shutters or one, gives Opening even if
                // some shutters already report open.
                case FlapperMainOperation.OPENING_ALL:
                case FlapperMainOperation.OPENING_SOLVAVO:
                case FlapperMainOperation.OPENING_B:
                case FlapperMainOperation.OPENING_C:
                case FlapperMainOperation.OPENING_D:
                    return OverallShutterState.Opening;

                // Closing operations are treated the same way and give Closing.
                case FlapperMainOperation.CLOSING_ALL:
                case FlapperMainOperation.CLOSING_SOLVAVO:
                case FlapperMainOperation.CLOSING_B:
                case FlapperMainOperation.CLOSING_C:
                case FlapperMainOperation.CLOSING_D:
                    return OverallShutterState.Closing;

                // Only when the board is not moving does the aggregate board state decide the
                // result.
                case FlapperMainOperation.UNKNOWN:
                case FlapperMainOperation.IDLE:
                    // For example, operation IDLE with state PARTIAL returns PartlyOpen, and
                    // operation UNKNOWN with state CLOSED returns Closed.
                    switch (MainBoardState)
                    {
                        case FlapperMainState.CLOSED:
                            return OverallShutterState.Closed;
                        case FlapperMainState.OPEN:
                            return OverallShutterState.Open;
                        case FlapperMainState.PARTIAL:
                            return OverallShutterState.PartlyOpen;
                        case FlapperMainState.UNKNOWN:
                        case FlapperMainState.ERROR:
                            return OverallShutterState.Error;
                    }
                    // A board-state byte outside the listed cases breaks out to the Error return
                    // below, as does any operation value not listed, such as INVALID or an
                    // undefined number cast from the status byte.
                    break;
            }


            // Unrecognized state
            return OverallShutterState.Error;
        }


        // ==================================================
        // GetOverallShutterStateOld()
        // ==================================================
        public OverallShutterState GetOverallShutterStateOld()
        {
            // (request new shutter status)
            GetAllShutterStates();


            // Some shutter error?
            if (AllShuttersInState(FlapperShutterState.ERROR))
            {
                // This branch is taken only when every one of the four shutters reports ERROR; a
                // mix of error and non-error states goes on to the checks below.
                return OverallShutterState.Error;
            }


            // If all shutters are opened, then overall state is open.
            if (AllShuttersInState(FlapperShutterState.OPEN, FlapperShutterState.ERROR))
            {
                // ERROR is accepted next to OPEN here, so for example OPEN, OPEN, ERROR, ERROR
                // still gives Open; the same tolerance applies in the closed and moving checks
                // that follow.
                return OverallShutterState.Open;
            }

            // If all shutters are closed, then overall state is closed.
            if (AllShuttersInState(FlapperShutterState.CLOSED, FlapperShutterState.ERROR))
            {
                // For example, CLOSED, CLOSED, CLOSED, ERROR returns Closed.
                return OverallShutterState.Closed;
            }


            // If all shutters are either closed/opened and some are opening,
            // then overall state is opening
            if (AllShuttersInState(FlapperShutterState.CLOSED, FlapperShutterState.OPEN, FlapperShutterState.OPENING, FlapperShutterState.ERROR))
            {
                // The checks run in order and the first one that matches wins, so a shutter that
                // is opening gives Opening when every other shutter is closed, open or in error,
                // for example CLOSED, OPENING, OPEN, OPEN.
                return OverallShutterState.Opening;
            }


            // If all shutters are either closed/opened and some are closing,
            // then overall state is closing
            if (AllShuttersInState(FlapperShutterState.CLOSED, FlapperShutterState.OPEN, FlapperShutterState.CLOSING, FlapperShutterState.ERROR))
            {
                // When both OPENING and CLOSING appear, neither this check nor the one above
                // matches, and the result ends up as Error.
                return OverallShutterState.Closing;
            }


            // If all shutters are either closed/open/partial, then overall state is partial open
            if (AllShuttersInState(FlapperShutterState.OPEN, FlapperShutterState.CLOSED, FlapperShutterState.PARTIAL))
            {
                // This check does not accept ERROR, so PARTIAL together with any ERROR entry falls
                // through to Error.
                return OverallShutterState.PartlyOpen;
            }


            // Unknown
            return OverallShutterState.Error;
        }


        // ==================================================
        // AllShuttersInState()
        // ==================================================

        public bool AllShuttersInState(params FlapperShutterState[] validStates)
        {
            // Each of the four entries must match at least one value in validStates. With an empty
            // validStates the first shutter fails at once and the result is false.
            foreach (FlapperShutterState state in Shutter)
            {
                // Reset for every shutter, so a match on one shutter is not carried over to the
                // next.
                bool bInState = false;
                foreach (FlapperShutterState bState in validStates)
                {
                    if (state == bState)
                    {
                        bInState = true;
                        // Stops scanning validStates once a match is found; repeated values in
                        // validStates do not change the result.
                        break;
                    }
                }

                // The first shutter with no match ends the check; for example, validStates OPEN
                // and CLOSED against OPEN, PARTIAL, OPEN, OPEN returns false at index 1.
                if (!bInState)
                {
                    // This shutter state is not in our list of 'validStates'.
                    return false;
                }
            }


            // All shutters are in a valid state
            return true;
        }


        // ==================================================
        // ConnectSerial()
        // ==================================================

        public void ConnectSerial(string comPort, bool retrieveShutterState = true)
        {
            // The session must be built and configured before Connect, because the timeout and
            // retry settings apply to the link that Connect opens.
            PreConnectCommon();
            // The port is opened on the new session, and any exception it raises reaches the
            // caller with _controlBoardComm already set to the new, unconnected session.
            _controlBoardComm.Connect(comPort);
            // With retrieveShutterState false the method returns straight after the link opens,
            // and the Shutter entries keep whatever values they held before.
            PostConnectCommon(retrieveShutterState);
        }

        // ==================================================
        // ConnectTcp()
        // ==================================================

        public void ConnectTcp(string ipAddress, int port, bool retrieveShutterState = true)
        {
            // Same order as ConnectSerial: configure, open, then optionally read status, so both
            // transports end in the same state.
            PreConnectCommon();
            // Only the transport differs; retries, the four-second timeout and the sender-address
            // setting from PreConnectCommon apply over TCP too.
            _controlBoardComm.ConnectTcp(ipAddress, port);
            PostConnectCommon(retrieveShutterState);
        }



        // ==================================================
        // PreConnectCommon()
        // ==================================================
        private void PreConnectCommon()
        {
            // A new session replaces any earlier one on each connect, so settings from an earlier
            // connection are not carried over.
            _controlBoardComm = new AuxCommSession(true, -1, "");

            // Increase timeout (for USB-to-RS232 adapters)
            _controlBoardComm.PacketReadTimeoutMsec = 1000 * 4;

            // USB-to-RS232 can have intmittent errors
            _controlBoardComm.NumRetries = 2;
            
            // Don't check response addresses (for this device, we will receive from a different
            // device address, since the Control Board communicates using the Motor Board as an
            // intermediary over a shared comm link)
            _controlBoardComm.VerifyResponseSenderAddress = false;
        }


        // ==================================================
        // PostConnectCommon()
        // ==================================================
        private void PostConnectCommon(bool retrieveShutterState)
        {
            // Get the inital shutter state
            if (retrieveShutterState)
            {
                // The status read doubles as a check that the controller answers, not just that
                // the port opened.
                try
                {
                    // If this read fails, the connection is treated as failed as a whole.
                    GetAllShutterStates();
                }
                catch (Exception)
                {
                    // Disconnect sets the session to null so IsConnected reports false after the
                    // failed attempt, and then the original exception is rethrown with its stack
                    // trace kept.
                    Disconnect();
                    throw;
                }
            }
        }


        /// <summary>
        /// Can be called with no connection open, and more than once; a null session is skipped.
        /// </summary>
        public void Disconnect()
        {
            // Errors while closing are swallowed on purpose, so the field is always cleared and a
            // later connect starts fresh.
            if (_controlBoardComm != null)
            {
                try
                {
                    _controlBoardComm.Disconnect();
                }
                catch { }
            }
            // After this, control-board commands such as OpenAll cannot be sent until
            // ConnectSerial or ConnectTcp runs again.
            _controlBoardComm = null;
        }


        /// <summary>
        /// Asks for four data bytes and lets AuxVersion.FromPacket turn them into a version string.
        /// </summary>
        public string GetVersion()
        {
            _log.Info("Send: FLM_GET_VERSION");

            // The count argument gives the number of response data bytes; compare
            // GetAllShutterStates, which reads indices 0 to 5 after asking for 6.
            AuxPacket response = _controlBoardComm.SendReceiveRetry(AuxAddress.CONTROLLER, SolvavoCommand.FLM_GET_VERSION, 4);
            AuxVersion ver = AuxVersion.FromPacket(response);
            return ver.ToString();
        }


        /// <summary>
        /// Sends one command to the controller for all shutters and expects a one-byte reply. The
        /// reply is thrown away, so the method does not wait for the motion to finish; callers poll
        /// GetOverallShutterState for that.
        /// </summary>
        public void OpenAll()
        {
            _log.Info("Send: FLM_OPEN");

            _controlBoardComm.SendReceiveRetry(AuxAddress.CONTROLLER, SolvavoCommand.FLM_OPEN, 1);

        }


        /// <summary>
        /// Like OpenAll, this only starts the motion; the one-byte reply is not inspected here.
        /// </summary>
        public void CloseAll()
        {
            _log.Info("Send: FLM_CLOSE");

            _controlBoardComm.SendReceiveRetry(AuxAddress.CONTROLLER, SolvavoCommand.FLM_CLOSE, 1);

        }


        /// <summary>
        /// Sent to the controller, so it covers all shutters at once, unlike MCStop, which targets
        /// one shutter address.
        /// </summary>
        public void StopAll()
        {
            _log.Info("Send: FLM_STOP");

            _controlBoardComm.SendReceiveRetry(AuxAddress.CONTROLLER, SolvavoCommand.FLM_STOP, 1);

        }


        /// <summary>
        /// The reply is not read, so to learn whether the faults cleared, read the status again
        /// afterwards.
        /// </summary>
        public void ResetFaults()
        {
            _log.Info("Send: FLM_RESET");

            _controlBoardComm.SendReceiveRetry(AuxAddress.CONTROLLER, SolvavoCommand.FLM_RESET, 1);

        }


        /// <summary>
        /// The reply byte is discarded; any result code it carries is not checked here.
        /// </summary>
        public void RestoreDefaults()
        {
            _log.Info("Send: FLM_RESTOREDFLTS");

            _controlBoardComm.SendReceiveRetry(AuxAddress.CONTROLLER, SolvavoCommand.FLM_RESTOREDFLTS, 1);



        }


        /// <summary>
        /// Refreshes all of the shared status fields in one exchange, and both overall-state
        /// methods call it before deciding. An exception from the exchange propagates, so the
        /// fields keep their previous values when the read fails.
        /// </summary>
        public void GetAllShutterStates()
        {
            _log.Info("Send: FLM_GET_STATUS");

            // Should return:  2 bytes; aggregate & operation states + 4 bytes; for status per shutter A-D
            AuxPacket response = _controlBoardComm.SendReceiveRetry(AuxAddress.CONTROLLER, SolvavoCommand.FLM_GET_STATUS, 6);
            // The bytes are cast to enums with no range check; an undefined value is kept as a
            // number and ends as Error in GetOverallShutterState.
            byte mainState = response.DataBytes[0];
            byte mainOperation = response.DataBytes[1];

            // Main states
            MainBoardState = (FlapperMainState)mainState;
            // Data bytes 0 and 1 are board-wide; bytes 2 to 5 are shutters A to D in that order.
            MainBoardOperation = (FlapperMainOperation)mainOperation;


            // Shutter states
            ShutterStatus[0] = FlapperAxisStatus.FromSingleByte(response.DataBytes[2]);
            // Each shutter's single status byte is decoded into a FlapperAxisStatus at the same
            // array index, so index 1 is shutter B.
            ShutterStatus[1] = FlapperAxisStatus.FromSingleByte(response.DataBytes[3]);
            ShutterStatus[2] = FlapperAxisStatus.FromSingleByte(response.DataBytes[4]);
            ShutterStatus[3] = FlapperAxisStatus.FromSingleByte(response.DataBytes[5]);


            // (derived)
            Shutter[0] = FlapperMainBoard.ByteToShutterState(response.DataBytes[2]);
            // The same bytes 2 to 5 are decoded a second time into simple per-shutter states, so
            // ShutterStatus and Shutter always come from one reply.
            Shutter[1] = FlapperMainBoard.ByteToShutterState(response.DataBytes[3]);
            Shutter[2] = FlapperMainBoard.ByteToShutterState(response.DataBytes[4]);
            Shutter[3] = FlapperMainBoard.ByteToShutterState(response.DataBytes[5]);
        }


        /// <summary>
        /// Clears the cached status without any communication, for example so that old values are
        /// not shown after the link drops.
        /// </summary>
        public void ClearAllStatus()
        {
            // INVALID differs from the UNKNOWN start value the fields are given in their
            // declarations.
            MainBoardState = FlapperMainState.INVALID;
            MainBoardOperation = FlapperMainOperation.INVALID;

            // Only the Limits member of each status entry is reset; its other members keep their
            // last decoded values.
            ShutterStatus[0].Limits = FlapperAxisLimitState.UNKNOWN;
            ShutterStatus[1].Limits = FlapperAxisLimitState.UNKNOWN;
            ShutterStatus[2].Limits = FlapperAxisLimitState.UNKNOWN;
            ShutterStatus[3].Limits = FlapperAxisLimitState.UNKNOWN;

            // (derived)
            Shutter[0] = FlapperShutterState.UNKNOWN;
            // Same reset as SetAllShuttersUnknown, so the old overall-state check treats the
            // shutters as unknown until the next status read.
            Shutter[1] = FlapperShutterState.UNKNOWN;
            Shutter[2] = FlapperShutterState.UNKNOWN;
            Shutter[3] = FlapperShutterState.UNKNOWN;
        }


        /// <summary>
        /// Needs a live control-board session; the statistics come entirely from AuxCommSession.
        /// </summary>
        public string GetCommStatsString()
        {
            return _controlBoardComm.GetCommStatsString();
        }



        // ==================================================
        // PrepareForReprogramming()
        // ==================================================
        public void PrepareForReprogramming()
        {
            // Ends normal communication with the controller. After this call the controller
            // session is no longer usable, and new commands need a new connect.
            _log.Info("Send: PROGRAMMER_ENABLE");

            // Initiate fast byte upload session
            AuxPacket packet = new AuxPacket(AuxAddress.AUXCOMM_MANAGER, AuxAddress.CONTROLLER, SolvavoCommand.PROGRAMMER_ENABLE);
            // The packet is built once and turned into raw bytes, so it can be written byte by
            // byte rather than through a send-and-wait call that would expect a reply.
            byte[] rawCmd = packet.ToBytes().ToArray();

            // Tell board to exit SOLVAVO protocol and immediately go into bootloader at a high-speed 115.2 kbaud
            for (int i = 0; i < rawCmd.Length - 1; ++i)
            {
                // Writes every byte but the last; for a packet of N bytes this loop covers indices
                // 0 to N-2, and any write error here ends the method with the exception.
                _controlBoardComm.WriteByte(rawCmd[i]);
            }


            // Last byte might get garbled going to switch to 115.2 kbaud.  It doesn't matter though
            try
            {
                // The final byte is written on its own so that an error caused by the board
                // changing speed can be caught and logged without stopping the handover.
                _controlBoardComm.WriteByte(rawCmd[rawCmd.Length - 1]);
            }
            catch (Exception ex)
            {
                // Only a warning is traced; execution goes on to drop the session, because the
                // command has already been delivered.
                System.Diagnostics.Trace.WriteLine("Warning: last byte in PrepareForReprogramming() threw: " + ex.ToString());
            }


            // Eject comm session from control board, since bootloader has taken over
            _controlBoardComm.KillConnection();
        }


        // ==================================================
        // MCConnectDirect()
        // ==================================================
        public void MCConnectDirect(string comPort)
        {
            // Uses different constructor arguments from the control-board session; once this is
            // set, every MC command goes over this link instead of the control board.
            _motorBoardCommDirect = new AuxCommSession(false, -1, "");

            // USB-to-RS232 can give intermittent errors
            _motorBoardCommDirect.NumRetries = 2;

            // This is 200 ms, far shorter than the 4000 ms (1000 * 4) used on the control-board
            // link.
            _motorBoardCommDirect.PacketReadTimeoutMsec = 200;

            // The field is set before Connect runs, so if the port fails to open, _motorBoardComm
            // already points at this unconnected session until MCDisconnect clears it.
            _motorBoardCommDirect.Connect(comPort);
        }


        // ==================================================
        // MCDisconnect()
        // ==================================================
        public void MCDisconnect()
        {
            // Errors while closing are ignored, and the field is cleared in every case so that
            // routing goes back to the control board.
            if (_motorBoardCommDirect != null)
            {
                try
                {
                    _motorBoardCommDirect.Disconnect();
                }
                catch { }
            }
            // From here on, MC commands travel through the control-board session again.
            _motorBoardCommDirect = null;
        }


        // ==================================================
        // MCOpen()
        // ==================================================
        // Returns: data received from packet
        public byte[] MCOpen(ShutterAddress address)
        {
            // Each MC command targets one shutter address and returns the raw reply data;
            // MCResponseToString can format it.
            _log.Info("Send: FLX_OPEN " + address.ToString());

            // Expects three data bytes, which matches the layout MCResponseToString decodes:
            // result, operation and limit state.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_OPEN, 3);
            return response.DataBytes.ToArray();

        }


        // ==================================================
        // MCClose()
        // ==================================================
        // Returns: data received from packet
        public byte[] MCClose(ShutterAddress address)
        {
            _log.Info("Send: FLX_CLOSE " + address.ToString());

            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_CLOSE, 3);
            // Returns a copy of the reply data, so the caller can change it without affecting the
            // packet.
            return response.DataBytes.ToArray();

        }


        // ==================================================
        // MCStop()
        // ==================================================
        // Returns: data received from packet
        public byte[] MCStop(ShutterAddress address)
        {
            _log.Info("Send: FLX_STOP " + address.ToString());

            // Stops only the addressed shutter; StopAll sends one command to the controller for
            // every shutter.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_STOP, 3);
            return response.DataBytes.ToArray();

        }


        // ==================================================
        // MCReset()
        // ==================================================
        // Returns: data received from packet
        public byte[] MCReset(ShutterAddress address)
        {
            _log.Info("Send: FLX_RESET " + address.ToString());

            // The reply is returned without checking its result code; the caller must inspect byte
            // 0 if that matters.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_RESET, 3);
            return response.DataBytes.ToArray();

        }


        // ==================================================
        // MCDisableCurrentLimits()
        // ==================================================
        // Returns: data received from packet
        public byte[] MCDisableCurrentLimits(ShutterAddress address)
        {
            // Sends a value of zero with the same set command that MCSetCurrentLimit uses.
            _log.Info("Send: FLX_CURRLIM " + address.ToString());

            // The zero is packed through AuxDataObject rather than EndianStructBuilder, but it is
            // sent as the command's data in the same way.
            AuxDataObject data = new AuxDataObject();
            data.aLittleEndian32 = 0;

            // Like MCSetCurrentLimit, this expects a three-byte reply, but this method does not
            // check the result byte.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_CURRLIMSET, 3, data.GetBytes());
            return response.DataBytes.ToArray();

        }


        // ==================================================
        // MCGetStatus()
        // ==================================================
        // Returns: 3 bytes status
        public byte[] MCGetStatus(ShutterAddress address)
        {
            // No log line is written here, unlike most MC commands.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_GET_STATUS, 3);

            // (derived)
            Shutter[address - ShutterAddress.SHUTTER_A] = FlapperAxisBoard.MCBytesToShutterState(response.DataBytes.ToArray());
            // Only the Shutter entry is updated; ShutterStatus and the main board fields keep the
            // values from the last GetAllShutterStates.
            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCGetAdc()
        // ==================================================
        // Returns: ADC values
        public byte[] MCGetAdc(ShutterAddress address)
        {
            // Any one of these response lengths is accepted, so the returned array may hold 3, 4
            // or 6 bytes, and callers must check Length before reading by index.
            int[] responseDataBytes = new int[] { 3, 4, 6 };
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_GET_ADC, responseDataBytes);
            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCGetVersion()
        // ==================================================
        // Returns: 7 bytes version
        public byte[] MCGetVersion(ShutterAddress address)
        {
            _log.Info("Send: FLX_GET_VERSION " + address.ToString());

            // The version reply is returned raw; unlike GetVersion, it is not parsed through
            // AuxVersion.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_GET_VERSION, 7);
            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCGetSpeed()
        // ==================================================
        // Returns: 4 bytes
        public byte[] MCGetSpeed(ShutterAddress address)
        {
            _log.Info("Send: FLX_SPEED" + address.ToString());

            // With no data sent, FLX_SPEED reads the setting and expects four bytes. MCSetSpeed
            // uses the same command with one data byte and expects three.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_SPEED, 4);
            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCSetSpeed()
        // ==================================================
        // speedPercent: 0 = fastest, 255 = slowest
        public byte[] MCSetSpeed(ShutterAddress address, byte speedPercent)
        {
            _log.Info("Send: FLX_SPEED " + speedPercent.ToString() + ", " + address.ToString());

            // The speed goes out as a single byte, so the whole 0 to 255 range of the byte
            // parameter is passed through unchanged.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_SPEED, 3, new byte[] { speedPercent });
            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCGetTimeout()
        // ==================================================
        // Returns: 6 bytes timeout response
        public byte[] MCGetTimeout(ShutterAddress address)
        {
            _log.Info("Send: FLX_TIMEOUT " + address.ToString());

            // Sent without data, FLX_TIMEOUT reads the value and returns six bytes; MCSetTimeout
            // adds a data value to set it.
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_TIMEOUT, 6);
            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCSetTimeout()
        // ==================================================
        // Returns: subcommand result bytes
        public byte[] MCSetTimeout(ShutterAddress address, int timeoutMsec)
        {
            // The same command as MCGetTimeout, told apart by the four data bytes added below.
            _log.Info("Send: FLX_TIMEOUT " + timeoutMsec.ToString() + ", " + address.ToString());

            EndianStructBuilder data = new EndianStructBuilder(Endianness.LittleEndian);
            // Packed as a 32-bit little-endian integer; for example, 5000 ms becomes the bytes 88
            // 13 00 00, since 5000 is 0x1388.
            data.AddInt32(timeoutMsec);

            byte[] rawData = data.GetBytes();

            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_TIMEOUT, 3, rawData);
            // The first reply byte is the result code. Any value other than SUCCESS raises an
            // exception that names it, so a returned array always starts with SUCCESS.
            FlapperCommandResult result = (FlapperCommandResult)response.DataBytes[0];
            if (result != FlapperCommandResult.SUCCESS)
            {
                throw new Exception("Error setting limit timeout: " + result.ToString());
            }

            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCGetCurrentLimit()
        // ==================================================
        // Returns: 6 bytes current limit response
        public byte[] MCGetCurrentLimit(ShutterAddress address)
        {
            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_CURRLIMGET, 6);
            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCSetCurrentLimit()
        // ==================================================
        // Returns: subcommand result bytes
        public byte[] MCSetCurrentLimit(ShutterAddress address, int limitMilliamps)
        {
            // Packed as a 32-bit little-endian integer; for example, 1500 mA becomes DC 05 00 00,
            // since 1500 is 0x5DC.
            EndianStructBuilder data = new EndianStructBuilder(Endianness.LittleEndian);
            data.AddInt32(limitMilliamps);

            byte[] rawData = data.GetBytes();

            AuxPacket response = _motorBoardComm.SendReceiveRetry(address, SolvavoCommand.FLX_CURRLIMSET, 3, rawData);
            // Checked like MCSetTimeout: an exception for any result other than SUCCESS, otherwise
            // the three reply bytes.
            FlapperCommandResult result = (FlapperCommandResult)response.DataBytes[0];
            if (result != FlapperCommandResult.SUCCESS)
            {
                throw new Exception("Error setting current limit: " + result.ToString());
            }

            return response.DataBytes.ToArray();
        }


        // ==================================================
        // MCSendGetVersionBlast()
        // ==================================================
        public void MCSendGetVersionBlast(AuxAddress address, int repeatCount)
        {
            // Send an initial bunch of the GET_VERSION
            for (int i = 0; i < repeatCount; ++i)
            {
                // All requests are sent before any reply is read, so for repeatCount 5 five
                // packets go out back to back, and a repeatCount of zero or less sends and reads
                // nothing.
                _motorBoardComm.SendPacket(AuxAddress.AUXCOMM_MANAGER, address, SolvavoCommand.FLX_GET_VERSION);
            }

            // Response data should come in one at a time as fast as possible, possibly getting clobbered by one of the PICs
            for (int i = 0; i < repeatCount; ++i)
            {
                try
                {
                    // Reads one reply per request, each with a wait argument of 200. The replies
                    // are discarded, so this only shows that that many valid packets arrived.
                    _motorBoardComm.ReadNextValidPacket(200); 
                }
                catch (Exception ex)
                {
                    // The message counts from one, so a failure on the third of five reads reports
                    // "response 3 of 5", and the original exception is kept as the inner
                    // exception.
                    throw new Exception(string.Format("Error while waiting for response {0} of {1}", i + 1, repeatCount), ex);
                }
            }
        }


        // ==================================================
        // MCResponseToString()
        // ==================================================
        public static string MCResponseToString(byte[] bytes)
        {
            // Static and needs no connection; it formats any reply array from the MC methods, one
            // item per line.
            StringBuilder output = new StringBuilder();

            // The hex dump always comes first, even for an empty array, so the raw bytes can be
            // seen even when the names below are wrong.
            output.AppendLine(TalviRen.StringUtil.ToHexString(bytes));

            if (bytes.Length > 0)
            {
                // Byte 0 is shown as a command result name with the four-character "CMD_" prefix
                // removed; a value the enum does not define prints as a number.
                string str = ((FlapperCommandResult)bytes[0]).ToString();
                if (str.StartsWith("CMD_")) { str = str.Substring(4); }
                output.AppendLine(str);
            }

            if (bytes.Length > 1)
            {
                // Byte 1 is shown only when present and is named as an axis operation, with the
                // "FLX_" prefix removed.
                string str = ((FlapperAxisOperation)bytes[1]).ToString();
                if (str.StartsWith("FLX_")) { str = str.Substring(4); }
                output.AppendLine(str);
            }

            if (bytes.Length > 2)
            {
                // Byte 2 is named as a limit state; bytes after index 2, such as the extra bytes
                // of a six-byte reply, appear only in the hex line.
                string str = ((FlapperAxisLimitState)bytes[2]).ToString();
                if (str.StartsWith("FLX_")) { str = str.Substring(4); }
                output.AppendLine(str);
            }

            return output.ToString();
        }









        /// <summary>
        /// Used only by the constructor; it sets the simple Shutter states but leaves ShutterStatus
        /// and the main board fields as they were.
        /// </summary>
        private void SetAllShuttersUnknown()
        {
            Shutter[0] = FlapperShutterState.UNKNOWN;
            Shutter[1] = FlapperShutterState.UNKNOWN;
            Shutter[2] = FlapperShutterState.UNKNOWN;
            Shutter[3] = FlapperShutterState.UNKNOWN;
        }

    }
}
