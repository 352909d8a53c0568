using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using SyreLio.GMAS.EASComponents.MMCLibDotNET.InternalArgs;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    public partial class MMCSingleAxis : MMCNode, IMMCSingleAxis
    {
        /// <summary>
        /// Sends a two-letter drive parameter command with a float value as one 8-byte frame on the
        /// PDO2 transmit COB of this drive. fVal is passed by ref but never written back. The frame
        /// is built and checked the same way as the int overload below; the two differ only in the
        /// flag bit in byte 3.
        /// </summary>
        public void GallerexSetAsyncParam(byte[] cCmd, ref float fVal)
        {
            InterCmdArgsIN inArgs = new InterCmdArgsIN(0);
            inArgs.AxisReference = this.axisRef; inArgs.AxisName = this.AxisName;
            // The first two bytes of cCmd are the command letters, so a null or shorter array
            // throws MMC_LIB_DATA_ERR before any frame is built. Bytes after the second are
            // ignored.
            if (cCmd == null || cCmd.Length < 2) MMCException.Throw(hndl, "GallerexCallAsync Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                      inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());

            // Each byte widens to a char unchanged, so casting back to byte in the frame gives the
            // original two bytes. The upper-cased sCmdName does not reach the frame, so the
            // letters go out in the caller's case.
            char[] A = new char[2] { (char)cCmd[0], (char)cCmd[1] };
            string sCmdName = new string(A);
            sCmdName = sCmdName.ToUpper();

            // The COB ID is the PDO2 transmit base ORed with DriveID. The DriveID bits must not
            // overlap the base bits, or the frame lands on another identifier.
            inArgs.COB_ID = (ushort)(CanValues.PDO2_tx | (ushort)DriveID);
            // Layout: bytes 0-1 are the command letters, byte 2 is the index (0), byte 3 holds
            // flags, and bytes 4-7 hold the 4-byte value.
            inArgs.CmdLength = 8;
            inArgs.pData[0] = (byte)A[0];
            inArgs.pData[1] = (byte)A[1];
            inArgs.pData[2] = 0;
            inArgs.pData[3] = 0;
            // Bit 7 of byte 3 marks the value in bytes 4-7 as a float. The int overload leaves
            // byte 3 at zero, so the same four bytes are read as an integer. Example: 1.0f gives
            // 00 00 80 3F in bytes 4-7 on a little-endian host, with byte 3 = 0x80.
            inArgs.pData[3] |= 0x80;
            // BitConverter uses host byte order. A float is 4 bytes, so it fills exactly bytes 4-7
            // of the 8-byte frame.
            BitConverter.GetBytes(fVal).CopyTo(inArgs.pData, 4);

            inArgs.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_SET;

            IOutParam oOut = new DefaultOutputArgs();
            DefaultOutputArgs outArgs = null;

            try
            {
                SendMessage(inArgs, ref oOut);
            }
            catch (MMCException e)
            {
                // The error state is recorded before the exception is rethrown, so callers that
                // catch it can still read LastLibraryError, LastError and LastStatus.
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArgs = oOut as DefaultOutputArgs;
            // A reply of the wrong type is reported as a library data error with NC_OK and status
            // 0, since there is no device error code to pass on.
            if (outArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GallerexGetAsyncFloatParam Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                      inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            // A well-formed reply can still carry a device-side error; CheckDeviceError handles
            // that case.
            CheckDeviceError("GallerexGetAsyncFloatParam", inArgs, outArgs);
        }
        /// <summary>
        /// Integer variant of the call above. iVal is passed by ref but never written back.
        /// </summary>
        public void GallerexSetAsyncParam(byte[] cCmd, ref int iVal)
        {
            InterCmdArgsIN inArgs = new InterCmdArgsIN(0);
            inArgs.AxisReference = this.axisRef; inArgs.AxisName = this.AxisName;
            if (cCmd == null || cCmd.Length < 2) MMCException.Throw(hndl, "GallerexCallAsync Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                      inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());

            char[] A = new char[2] { (char)cCmd[0], (char)cCmd[1] };
            string sCmdName = new string(A);
            sCmdName = sCmdName.ToUpper();

            inArgs.COB_ID = (ushort)(CanValues.PDO2_tx | (ushort)DriveID);
            inArgs.CmdLength = 8;
            inArgs.pData[0] = (byte)A[0];
            inArgs.pData[1] = (byte)A[1];
            inArgs.pData[2] = 0;
            // Byte 3 stays zero here. This is what tells the receiver that bytes 4-7 are an
            // integer and not a float.
            inArgs.pData[3] = 0;
            // An int is 4 bytes in host order. Example: 1000 gives E8 03 00 00 in bytes 4-7 on a
            // little-endian host.
            BitConverter.GetBytes(iVal).CopyTo(inArgs.pData, 4);

            inArgs.CmdType = INTERP_CMD_TYPE.INTERP_CMD_TYPE_SET;

            IOutParam oOut = new DefaultOutputArgs();
            DefaultOutputArgs outArgs = null;

            try
            {
                SendMessage(inArgs, ref oOut);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArgs = oOut as DefaultOutputArgs;

            if (outArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GallerexGetAsyncFloatParam Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                      inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }

            CheckDeviceError("GallerexGetAsyncFloatParam", inArgs, outArgs);

        }

        /// <summary>
        /// Reads the actual position of this axis. Every reader below follows the same steps: build
        /// the request, send it, check the reply type, check the reply ErrorID, then return the
        /// value.
        /// </summary>
        public double GetActualPosition()
        {

            //////////////////////////////~~~~~IN ARGUMENTS~~~~~~///////////////////////////////////
            //Create an object that will be sent to the destination.
            ReadActualPositionIN oInArgs = new ReadActualPositionIN();
            //Set the object fileds according to the user input values.
            oInArgs.AxisReference = this.axisRef; oInArgs.AxisName = this.AxisName;
            //////////////////////////////~~~~~~OUT ARGUMENTS~~~~~~//////////////////////////////////
            //Create an out object that will be received from the destination addressed
            IOutParam oOut = new ReadActualPositionOUT();
            ReadActualPositionOUT outArgs;
            //Invoke the reading of the packet.
            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(oInArgs, ref oOut);
            }
            catch (MMCException e)
            {
                // The Last* fields always mirror the most recent failure before the exception
                // leaves this method.
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            //Cast the recieved object to the appropriate output(return) structer/class
            outArgs = oOut as ReadActualPositionOUT;
            // If the reply cannot be cast to the expected type, this is reported as a library data
            // error. There is no device error code, so NC_OK and status 0 are used.
            if (outArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get Actual position Exception", oInArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  oInArgs.AxisName, oInArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, oInArgs.DataOut());
            }
            // A nonzero ErrorID is a device-reported failure. The library error is set to NoError
            // so callers can tell this case apart from transport or decode faults.
            if (outArgs.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArgs.ErrorID;
                LastStatus = outArgs.Status;
                MMCException.Throw(hndl, "Get Actual position Exception", oInArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  oInArgs.AxisName, oInArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArgs.ErrorID,
                                                                  outArgs.Status, oInArgs.DataOut());
            }
            // This point is reached only when the reply is the expected type and ErrorID is zero.
            return ((ReadActualPositionOUT)oOut).Position;
        }

        /// <summary>
        /// Reads the actual torque of this axis, with the same error handling as GetActualPosition.
        /// </summary>
        public double GetActualTorque()
        {

            //////////////////////////////~~~~~IN ARGUMENTS~~~~~~///////////////////////////////////
            //Create an object that will be sent to the destination.
            ReadActualTorqueIN oInArgs = new ReadActualTorqueIN();
            //Set the object fileds according to the user input values.
            oInArgs.AxisReference = this.axisRef; oInArgs.AxisName = this.AxisName;
            //////////////////////////////~~~~~~OUT ARGUMENTS~~~~~~//////////////////////////////////
            //Create an out object that will be received from the destination addressed
            IOutParam oOut = new ReadActualTorqueOUT();
            ReadActualTorqueOUT outArgs;
            //Invoke the reading of the packet.
            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(oInArgs, ref oOut);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            //Cast the recieved object to the appropriate output(return) structer/class
            outArgs = oOut as ReadActualTorqueOUT;
            if (outArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get Actual Torque Exception", oInArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  oInArgs.AxisName, oInArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, oInArgs.DataOut());
            }
            if (outArgs.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArgs.ErrorID;
                LastStatus = outArgs.Status;
                MMCException.Throw(hndl, "Get Actual Torque Exception", oInArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  oInArgs.AxisName, oInArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArgs.ErrorID,
                                                                  outArgs.Status, oInArgs.DataOut());
            }
            // The reply type stores the torque in its member named Position.
            return ((ReadActualTorqueOUT)oOut).Position;
        }

        /// <summary>
        /// Reads the actual velocity of this axis, with the same error handling as
        /// GetActualPosition.
        /// </summary>
        public double GetActualVelocity()
        {

            //////////////////////////////~~~~~IN ARGUMENTS~~~~~~///////////////////////////////////
            //Create an object that will be sent to the destination.
            ReadActualVelocityIN oInArgs = new ReadActualVelocityIN();
            //Set the object fileds according to the user input values.
            oInArgs.AxisReference = this.axisRef; oInArgs.AxisName = this.AxisName;
            //////////////////////////////~~~~~~OUT ARGUMENTS~~~~~~//////////////////////////////////
            //Create an out object that will be received from the destination addressed
            IOutParam oOut = new ReadActualVelocityOUT();
            ReadActualVelocityOUT outArgs;
            //Invoke the reading of the packet.
            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(oInArgs, ref oOut);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            //Cast the recieved object to the appropriate output(return) structer/class
            outArgs = oOut as ReadActualVelocityOUT;
            if (outArgs == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get Actual Velocitye Exception", oInArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  oInArgs.AxisName, oInArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, oInArgs.DataOut());
            }
            if (outArgs.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArgs.ErrorID;
                LastStatus = outArgs.Status;
                MMCException.Throw(hndl, "Get Actual Velocity Exception", oInArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  oInArgs.AxisName, oInArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArgs.ErrorID,
                                                                  outArgs.Status, oInArgs.DataOut());
            }
            // The reply type stores the velocity in its member named Position.
            return ((ReadActualVelocityOUT)oOut).Position;
        }

        /// <summary>
        /// Returns the axis error ID. usLastEmergencyErrCode is written only on success; when an
        /// exception is thrown, the caller's value is left unchanged.
        /// </summary>
        public ushort GetAxisError(ref ushort usLastEmergencyErrCode)
        {
            ReadAxisErrorIN inArguments = new ReadAxisErrorIN();
            inArguments.AxisName = AxisName;
            inArguments.AxisReference = AxisReference;
            // Enable must be 1 for the read to be carried out, as in the other readers.
            inArguments.Enable = 1;

            IOutParam opOutput = new ReadAxisErrorOUT();

            ReadAxisErrorOUT outArguments;

            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(inArguments, ref opOutput);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArguments = opOutput as ReadAxisErrorOUT;
            if (outArguments == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetAxisError Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArguments.DataOut());
            }
            if (outArguments.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "GetAxisError Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArguments.DataOut());
            }
            // The emergency code is copied out only after both error checks pass.
            usLastEmergencyErrCode = outArguments.LastEmergencyErrCode;
            return outArguments.AxisErrorID;
        }

        /// <summary>
        /// Reads one digital input and returns its value as a byte. InputNumber is not
        /// range-checked here; the reply's ErrorID reports any rejection.
        /// </summary>
        public byte GetDigInput(int InputNumber)
        {
            ReadDigitalInputArgsIN inArguments = new ReadDigitalInputArgsIN();
            inArguments.AxisName = AxisName;
            inArguments.AxisReference = AxisReference;
            inArguments.InputNumber = InputNumber;
            inArguments.Enable = 1;

            IOutParam opOutput = new ReadDigitalInputArgsOUT();

            ReadDigitalInputArgsOUT outArguments;

            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(inArguments, ref opOutput);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArguments = opOutput as ReadDigitalInputArgsOUT;
            if (outArguments == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetDigInput Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArguments.DataOut());
            }
            if (outArguments.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "GetDigInput Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArguments.DataOut());
            }
            return outArguments.Value;
        }

        /// <summary>
        /// Reads all digital inputs as one 32-bit word in a single request. The exception text is
        /// shared with GetDigInput.
        /// </summary>
        public uint GetDigInputs()
        {
            ReadDigitalInputsArgsIN inArguments = new ReadDigitalInputsArgsIN();
            inArguments.AxisName = AxisName;
            inArguments.AxisReference = AxisReference;
            inArguments.Enable = 1;

            IOutParam opOutput = new ReadDigitalInputsArgsOUT();

            ReadDigitalInputsArgsOUT outArguments;

            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(inArguments, ref opOutput);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArguments = opOutput as ReadDigitalInputsArgsOUT;
            if (outArguments == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetDigInput Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArguments.DataOut());
            }
            if (outArguments.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "GetDigInput Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArguments.DataOut());
            }
            return outArguments.Value;
        }

        /// <summary>
        /// Returns 1 if the given output bit is set, otherwise 0. Output numbers outside 0-31
        /// return 0, but the 32-bit read is still sent and may throw.
        /// </summary>
        public byte GetDigOutputs(int outputNumber)
        {
            byte value = 0;
            // Passing 0 asks for the whole 32-bit output word, which is then masked locally.
            uint digOutputs = GetDigOutputs32bit(0);
            if (outputNumber >= 0 && outputNumber < 32)
            {
                // Example: outputNumber 3 gives mask 0x00000008; with digOutputs 0x0000000C the
                // result is 1. For 31, 1 << 31 is a negative int, and casting it to uint gives
                // 0x80000000, so the top bit still tests correctly.
                uint ulMask = (uint)(1 << outputNumber);
                // Comparing with the mask itself, not just with nonzero, gives the same result for
                // a single-bit mask.
                if ((digOutputs & ulMask) == ulMask)
                    value = 1;
            }

            return value;
        }


        /// <summary>
        /// Returns the raw 32-bit output word. iOutputNumber is passed through to the request as
        /// given.
        /// </summary>
        public uint GetDigOutputs32bit(int iOutputNumber)
        {
            ReadDigitalOutputs32BitsArgsIN inArguments = new ReadDigitalOutputs32BitsArgsIN();
            inArguments.AxisName = AxisName;
            inArguments.AxisReference = AxisReference;
            inArguments.OutputNumber = iOutputNumber;
            inArguments.Enable = 1;

            IOutParam opOutput = new ReadDigitalOutputs32BitsArgsOUT();

            ReadDigitalOutputs32BitsArgsOUT outArguments;

            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(inArguments, ref opOutput);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArguments = opOutput as ReadDigitalOutputs32BitsArgsOUT;
            if (outArguments == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetDigOutputs32Bit Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArguments.DataOut());
            }
            if (outArguments.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "GetDigOutputs32Bit Exception", inArguments.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArguments.AxisName, inArguments.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArguments.DataOut());
            }
            return outArguments.Value;
        }
        /// <summary>
        /// Returns the function-block queue depth (FbInQ) for uiHndl. The handle is forwarded
        /// unchanged.
        /// </summary>
        public uint GetFbDepth(UInt32 uiHndl)
        {
            GetFBDepthArgsIN inArgs = new GetFBDepthArgsIN();
            inArgs.AxisName = AxisName;
            inArgs.AxisReference = AxisReference;
            inArgs.Hndl = uiHndl;
            IOutParam opOutput = new GetFBDepthArgsOUT();
            GetFBDepthArgsOUT outArguments;
            try
            {
                SendMessage(inArgs, ref opOutput);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArguments = opOutput as GetFBDepthArgsOUT;
            if (outArguments == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "GetFbDepth Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            if (outArguments.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "GetFbDepth Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArgs.AxisName, inArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArgs.DataOut());
            }
            return outArguments.FbInQ;
        }
        /// <summary>
        /// Sends one raw CAN frame and waits for the reply through SendSyncMessage. The reply
        /// fields are then taken from _replyCallbackData and not from opOutput.
        /// </summary>
        public void SendAndReceiveCANRawData(ushort COB, byte length, byte[] data, out SendReceiveCANRawData recData)
        {
            SendReceiveCANRawDataIN inArgs = new SendReceiveCANRawDataIN();
            inArgs.COB_ID = COB;
            inArgs.DataLength = length;
            // data must not be null and must fit in inArgs.Data, or CopyTo throws before anything
            // is sent. length is sent as given and is not compared with data.Length.
            data.CopyTo(inArgs.Data, 0);
            inArgs.AxisName = AxisName;
            inArgs.AxisReference = AxisReference;
            SendReceiveCANRawDataOUT replay = new SendReceiveCANRawDataOUT();
            // The reply starts with the request length and Numerator, so they are present before
            // the callback fields are copied in.
            replay.DataLength = length;
            replay.Numerator = inArgs.Numerator;
            IOutParam opOutput = replay;
            // recData is null until a reply has been assembled, so an exception from the send
            // leaves it null.
            recData = null;
            SendReceiveCANRawDataOUT outArguments;

            try
            {
                // SendSyncMessage must have completed and filled _replyCallbackData before the
                // copies below read it.
                SendSyncMessage(inArgs, ref opOutput);

            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            // COB ID, length and data bytes all come from the callback buffer.
            // _replyCallbackData.data must not be longer than replay.Data.
            replay.COB_ID = _replyCallbackData.usCOB_ID;
            replay.DataLength = _replyCallbackData.btCanDataLength;
            _replyCallbackData.data.CopyTo(replay.Data, 0);
            outArguments = replay;
            // On a device error, recData is set before the throw. Because it is an out parameter,
            // the caller's variable still holds the reply when the exception arrives.
            if (outArguments.ErrorID != 0)
            {
                recData = outArguments.GetResult();
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "Send and Receive CANRawData Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArgs.AxisName, inArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArgs.DataOut());
            }
            recData = outArguments.GetResult();
        }
        /// <summary>
        /// Reads the operation mode as parameter 2, index 0, and casts the raw value to OPM402.
        /// Values with no matching enum member pass through the cast unchecked.
        /// </summary>
        public OPM402 GetOpMode()
        {
            ReadBoolParametrIN inArgs = new ReadBoolParametrIN();
            inArgs.AxisName = AxisName;
            inArgs.AxisReference = AxisReference;
            inArgs.Enable = 1;
            // Parameter 2 selects the operation mode; GetAxisMode reads parameter 1 through the
            // same request type.
            inArgs.ParameterNumber = 2;
            inArgs.ParameterArrIndex = 0;
            IOutParam opOutput = new ReadBoolParametrOUT();

            ReadBoolParametrOUT outArguments;

            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(inArgs, ref opOutput);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArguments = opOutput as ReadBoolParametrOUT;
            if (outArguments == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get Axis By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            if (outArguments.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "Get Axis By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArgs.AxisName, inArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArgs.DataOut());
            }
            return (OPM402)outArguments.Value;
        }
        /// <summary>
        /// Reads the axis mode as parameter 1, index 0, and returns the raw value without
        /// conversion.
        /// </summary>
        public uint GetAxisMode()
        {

            ReadBoolParametrIN inArgs = new ReadBoolParametrIN();
            inArgs.AxisName = AxisName;
            inArgs.AxisReference = AxisReference;
            inArgs.Enable = 1;
            inArgs.ParameterNumber = 1;
            inArgs.ParameterArrIndex = 0;
            IOutParam opOutput = new ReadBoolParametrOUT();

            ReadBoolParametrOUT outArguments;

            try
            {
                //Call function flow to create a packet of data to be sent to the axis and to pass it to the 
                //transport layer to send it over the network to the PC104.
                //Recieve data from the PC104 via the transport layer.
                //Decode the data that was recieved into out arguments natural to the client language(.NET), 
                //return those parameters, and true(if there is client's data) or false(there are no data) 
                //as a result of this function
                SendMessage(inArgs, ref opOutput);
            }
            catch (MMCException e)
            {
                this.LastLibraryError = e.LibraryError;
                this.LastError = e.MMCError;
                this.LastStatus = e.Status;
                throw e;
            }
            outArguments = opOutput as ReadBoolParametrOUT;
            if (outArguments == null)
            {
                LastLibraryError = LibraryErrors.MMC_LIB_DATA_ERR;
                LastError = MMCErrors.NC_OK;
                LastStatus = 0;
                MMCException.Throw(hndl, "Get Axis By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArgs.AxisName, inArgs.AxisReference, LibraryErrors.MMC_LIB_DATA_ERR, MMCErrors.NC_OK, 0, inArgs.DataOut());
            }
            if (outArguments.ErrorID != 0)
            {
                LastLibraryError = LibraryErrors.NoError;
                LastError = (MMCErrors)outArguments.ErrorID;
                LastStatus = outArguments.Status;
                MMCException.Throw(hndl, "Get Axis By Name Exception", inArgs.CommandID, MMCConnection.GetDestinationAddress(this.hndl),
                                                                  inArgs.AxisName, inArgs.AxisReference, LibraryErrors.NoError, (MMCErrors)outArguments.ErrorID,
                                                                  outArguments.Status, inArgs.DataOut());
            }
            // Returned only after both the reply-type check and the ErrorID check pass.
            return outArguments.Value;
        }
    }
}
