/*
 * Wraps the native universal driver entry point so camera commands can be issued with managed
 * structs. Each typed wrapper fills a command-specific parameter struct and hands it to the
 * generic SbigCmd. SbigCmd copies that struct into unmanaged memory, reserves a buffer for the
 * result struct, calls SBIGUnivDrvCommand, turns a nonzero return into an SbigException and copies
 * the result back. ReadoutLine does the same marshalling by hand because its result is a pixel
 * array rather than a struct. The CCD info getters all go through GetCcdInfo, and
 * ParseExposureStatusWord decodes the status word reported for an exposure.
 */
using System;
using System.Linq;
using System.Runtime.InteropServices;

namespace TalviRen.Hardware.SBIG
{
	/// <summary>
	/// All members are static and the class keeps no state of its own, so it enforces no order
	/// between commands itself.
	/// </summary>
	public class SbigUDrv
	{
		#region Low level access
		// This is a wrapper around the low level SBIGUDrv access dll function.
		[DllImport("sbigudrv.dll")]
		public static extern Int16 SBIGUnivDrvCommand(Int16 command, IntPtr paramsIn, IntPtr resultsOut);

		/// <summary>
		/// General function that performs a low-level SBIG command. Use the specific typed wrappers for camera API commands
		/// if possible.
		/// </summary>
		/// <typeparam name="ParamsType">Type of the command-specific input parameter struct.</typeparam>
		/// <typeparam name="ResultsType">Type of the command-specific output result struct.</typeparam>
		/// <param name="command">ID of the command to execute, such as CC_INITIALIZE or CC_CLOSE_DRIVER.</param>
		/// <param name="paramsIn">Reference to a parameter struct that exactly matches that command's parameter struct in the manual. Pass
		/// null if the corresponding command passes no parameter to SBIGUnivDrvCommand.</param>
		/// <param name="resultsOut">Reference to a result struct that exactly matches that command's result struct in the manual.</param>
		public static void SbigCmd<ParamsType, ResultsType>(SbigCommand command, ParamsType paramsIn, out ResultsType resultsOut)
		{
			IntPtr paramsPtr = IntPtr.Zero;
			IntPtr resultsPtr = IntPtr.Zero;
			// object is the marker for "no result struct": the overloads without results pass
			// object here, so no buffer is allocated and a null pointer goes to the driver.
			bool hasResults = (typeof(ResultsType) != typeof(object));

			try {
				// If input params are given, marshal them into unmanaged C style structs for use with the driver function.
				if (paramsIn != null) {
					// Marshal.SizeOf on the boxed argument gives the unmanaged size of the actual
					// struct; the params-less overload passes null, which leaves paramsPtr at
					// IntPtr.Zero.
					paramsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(paramsIn));
					// false because the freshly allocated block holds no earlier structure whose
					// owned memory would need releasing.
					Marshal.StructureToPtr(paramsIn, paramsPtr, false);
				}

				// Create unmanaged struct for command results
				if (hasResults) {
					// Only raw space is reserved here, sized from the result type's marshalled
					// layout, which is the block the driver writes into.
					resultsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(ResultsType)));
				}

				// Run the command
				Int16 result = SBIGUnivDrvCommand((Int16)command, paramsPtr, resultsPtr);
				// The error check runs before the result is read, so a failing command throws and
				// resultsOut is never filled from the buffer.
				CheckError(result, command.ToString());

				// Marshal the output so the SBIG driver doesn't get any idea of the nasty secrets the C# managed world may be hiding
				// from native unmanaged code
				if (hasResults) {
					resultsOut = (ResultsType)Marshal.PtrToStructure(resultsPtr, typeof(ResultsType));
				}
				else {
					// With object as the result type this yields null.
					resultsOut = default(ResultsType);
				}
			}
			finally {
				// The finally block frees both buffers even when the driver call or CheckError
				// throws.
				if (paramsPtr != IntPtr.Zero) {
					Marshal.FreeHGlobal(paramsPtr);
				}
				if (resultsPtr != IntPtr.Zero) {
					Marshal.FreeHGlobal(resultsPtr);
				}
			}
		}

		// Without results
		public static void SbigCmd<ParamsType>(SbigCommand command, ParamsType paramsIn)
		{
			// Receives the object-typed result, which the generic method sets to null.
			object throwAway;
			SbigCmd<ParamsType, object>(command, paramsIn, out throwAway);
		}


		// Without params
		public static void SbigCmd<ResultsType>(SbigCommand command, out ResultsType resultsOut)
		{
			// null is passed with object as the params type, so no params block is built and the
			// driver receives a null params pointer.
			SbigCmd<object, ResultsType>(command, null, out resultsOut);
		}


		/// <summary>
		/// Neither struct is involved here, so the driver is called directly with two null pointers
		/// instead of going through the generic method.
		/// </summary>
		public static void SbigCmd(SbigCommand command)
		{
			Int16 result = SBIGUnivDrvCommand((Int16)command, IntPtr.Zero, IntPtr.Zero);
			CheckError(result, command.ToString());
		}
		#endregion

		#region Strongly typed wrappers for the most important camera commands.

		public static void OpenDriver()
		{
			SbigCmd(SbigCommand.CC_OPEN_DRIVER);
		}

		public static void CloseDriver()
		{
			SbigCmd(SbigCommand.CC_CLOSE_DRIVER);
		}

		public static void GetDriverInfo(UInt16 request, out GetDriverInfoResults0 resultsOut)
		{
			GetDriverInfoParams args;
			args.request = request;
			SbigCmd<GetDriverInfoParams, GetDriverInfoResults0>(SbigCommand.CC_GET_DRIVER_INFO, args, out resultsOut);
		}

		public static void QueryUSB(out QueryUsbResults results)
		{
			SbigCmd<QueryUsbResults>(SbigCommand.CC_QUERY_USB, out results);
		}

		public static void OpenDevice(DeviceType deviceType, UInt32 ipAddress)
		{
			OpenDeviceParams args;
			args.deviceType = deviceType;
			args.lptBaseAddress = 0; // not implemented
			args.ipAddress = ipAddress; 
			SbigCmd<OpenDeviceParams>(SbigCommand.CC_OPEN_DEVICE, args);
		}

		public static void CloseDevice()
		{
			SbigCmd(SbigCommand.CC_CLOSE_DEVICE);
		}

		public static void EstablishLink(out CameraType cameraType)
		{
			EstablishLinkResults resultsOut;
			// A default-initialised params struct is marshalled, and only the camera type is taken
			// from the result.
			SbigCmd<EstablishLinkParams, EstablishLinkResults>(SbigCommand.CC_ESTABLISH_LINK, new EstablishLinkParams(), out resultsOut);
			cameraType = resultsOut.cameraType;
		}

		public static void StartExposure(SbigCcdRequest ccd, double expLengthSeconds, AbgState7 antiBloomingState, 
			SbigShutterCommand shutterState, 
			ReadoutBinningMode binningMode, UInt16 left, UInt16 top, UInt16 width, UInt16 height)
		{
			StartExposureParams2 args;
			args.ccd = ccd;
			// Converted to hundredths of a second with truncation: 2.5 s becomes 250, and 0.005 s
			// becomes 0.
			args.exposureTime = (uint)(expLengthSeconds * 100);
			args.abgState = antiBloomingState;
			args.openShutter = shutterState;
			args.readoutMode = binningMode;
			args.top = top;
			args.left = left;
			args.width = width;
			args.height = height;
			SbigCmd<StartExposureParams2>(SbigCommand.CC_START_EXPOSURE2, args);
		}

		public static void EndExposure(SbigCcdRequest ccd)
		{
			EndExposureParams args;
			args.ccd = ccd;
			SbigCmd<EndExposureParams>(SbigCommand.CC_END_EXPOSURE, args);
		}

		public static void StartReadout(SbigCcdRequest ccd,
			ReadoutBinningMode binningMode,
			UInt16 left, UInt16 top, UInt16 width, UInt16 height)
		{
			StartReadoutParams args;
			args.ccd = ccd;
			args.readoutMode = binningMode;
			args.left = left;
			args.top = top;
			args.width = width;
			args.height = height;
			SbigCmd<StartReadoutParams>(SbigCommand.CC_START_READOUT, args);
		}

		public static void EndReadout(SbigCcdRequest ccd)
		{
			EndReadoutParams args;
			args.ccd = ccd;
			SbigCmd<EndReadoutParams>(SbigCommand.CC_END_READOUT, args);
		}

		public static void ReadoutLine(SbigCcdRequest ccd, ReadoutBinningMode binningMode, UInt16 pixelStart, UInt16 pixelLength,
			out Int16[] pixels)
		{
			ReadoutLineParams args;
			args.ccd = ccd;
			args.readoutMode = binningMode;
			args.pixelStart = pixelStart;
			args.pixelLength = pixelLength;

			IntPtr paramsPtr = IntPtr.Zero;
			IntPtr resultsPtr = IntPtr.Zero;

			try {
				paramsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(args));
				Marshal.StructureToPtr(args, paramsPtr, false);

				// The result buffer holds pixelLength 16-bit values, so a line of 1000 pixels
				// takes 2000 bytes.
				resultsPtr = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(UInt16)) * pixelLength);

				Int16 result = SBIGUnivDrvCommand((Int16)SbigCommand.CC_READOUT_LINE, paramsPtr, resultsPtr);
				CheckError(result, "CC_READOUT_LINE");

				pixels = new Int16[pixelLength];
				// Marshal.Copy moves the raw 16-bit words into the signed array, so each element
				// keeps the driver's bit pattern.
				Marshal.Copy(resultsPtr, pixels, 0, (int)pixelLength);
			}
			finally {
				if (paramsPtr != IntPtr.Zero) {
					Marshal.FreeHGlobal(paramsPtr);
				}
				if (resultsPtr != IntPtr.Zero) {
					Marshal.FreeHGlobal(resultsPtr);
				}
			}
		}

		public static void MiscControl(bool enableFan, SbigShutterCommand shutterCommand, LedState ledState)
		{
			MiscellaneousControlParams args;
			args.fanEnable = (UInt16)(enableFan ? 1 : 0);
			args.ledState = ledState;
			args.shutterCommand = shutterCommand;
			SbigCmd<MiscellaneousControlParams>(SbigCommand.CC_MISCELLANEOUS_CONTROL, args);
		}

		public static void QueryCommandStatus(SbigCommand command, out UInt16 status)
		{
			QueryCommandStatusParams args;
			args.command = command;
			QueryCommandStatusResults results;
			SbigCmd<QueryCommandStatusParams, QueryCommandStatusResults>(SbigCommand.CC_QUERY_COMMAND_STATUS, args, out results);
			status = results.status;
		}
		public static void GetExposureStatus(out SbigExposureStatusResult exposureStatus)
		{
			UInt16 status;
			// Exposure progress is read from the status of CC_START_EXPOSURE2, the same command
			// StartExposure issues.
			QueryCommandStatus(SbigCommand.CC_START_EXPOSURE2, out status);
			exposureStatus = ParseExposureStatusWord(status);
		}

		public static void GetCcdStandardInfo(SbigCcdRequest ccd, out GetCCDInfoResults0 infoOut)
		{
			object infoTemp;
			CcdInfoRequest req;
			// Any value other than CCD_IMAGING selects the tracking request.
			if (ccd == SbigCcdRequest.CCD_IMAGING) {
				req = CcdInfoRequest.CCD_INFO_IMAGING;
			}
			else {
				req = CcdInfoRequest.CCD_INFO_TRACKING;
			}
			GetCcdInfo(req, out infoTemp);
			// The unboxing cast succeeds because GetCcdInfo returns GetCCDInfoResults0 for both
			// imaging and tracking requests; the other getters rely on the same pairing of request
			// and struct.
			infoOut = (GetCCDInfoResults0)infoTemp;
		}

		public static void GetCcdExtendedInfo(out GetCCDInfoResults2 infoOut)
		{
			object info;
			GetCcdInfo(CcdInfoRequest.CCD_INFO_EXTENDED, out info);
			infoOut = (GetCCDInfoResults2)info;
		}

		public static void GetCcdPixCelInfo(out GetCCDInfoResults3 infoOut)
		{
			object info;
			GetCcdInfo(CcdInfoRequest.CCD_INFO_EXTENDED_5C, out info);
			infoOut = (GetCCDInfoResults3)info;
		}

		public static void GetCcdExtendedInfo(SbigCcdRequest ccd, out GetCCDInfoResults4 infoOut)
		{
			object infoTemp;
			CcdInfoRequest req;
			if (ccd == SbigCcdRequest.CCD_IMAGING) {
				req = CcdInfoRequest.CCD_INFO_EXTENDED2_IMAGING;
			}
			else {
				req = CcdInfoRequest.CCD_INFO_EXTENDED2_TRACKING;
			}
			GetCcdInfo(req, out infoTemp);
			infoOut = (GetCCDInfoResults4)infoTemp;
		}

		public static void GetCcdMoreExtendedInfo(out GetCCDInfoResults6 infoOut)
		{
			object info;
			GetCcdInfo(CcdInfoRequest.CCD_INFO_EXTENDED3, out info);
			infoOut = (GetCCDInfoResults6)info;
		}

		public static void GetCcdInfo(CcdInfoRequest request, out object infoOut)
		{
			GetCCDInfoParams args;
			args.request = request;
			// Every case sends the same CC_GET_CCD_INFO command; the request code only chooses
			// which result struct is marshalled back, and requests sharing a layout share a case.
			switch (request) {
				case CcdInfoRequest.CCD_INFO_IMAGING :
				case CcdInfoRequest.CCD_INFO_TRACKING :
					GetCCDInfoResults0 out0;
					SbigCmd<GetCCDInfoParams, GetCCDInfoResults0>(SbigCommand.CC_GET_CCD_INFO, args, out out0);
					infoOut = out0;
					break;
				case CcdInfoRequest.CCD_INFO_EXTENDED :
					GetCCDInfoResults2 out02;
					SbigCmd<GetCCDInfoParams, GetCCDInfoResults2>(SbigCommand.CC_GET_CCD_INFO, args, out out02);
					infoOut = out02;
					break;
				case CcdInfoRequest.CCD_INFO_EXTENDED_5C :
					GetCCDInfoResults3 out03;
					SbigCmd<GetCCDInfoParams, GetCCDInfoResults3>(SbigCommand.CC_GET_CCD_INFO, args, out out03);
					infoOut = out03;
					break;
				case CcdInfoRequest.CCD_INFO_EXTENDED2_IMAGING :
				case CcdInfoRequest.CCD_INFO_EXTENDED2_TRACKING :
					GetCCDInfoResults4 out04;
					SbigCmd<GetCCDInfoParams, GetCCDInfoResults4>(SbigCommand.CC_GET_CCD_INFO, args, out out04);
					infoOut = out04;
					break;
				case CcdInfoRequest.CCD_INFO_EXTENDED3 :
					GetCCDInfoResults6 out06;
					SbigCmd<GetCCDInfoParams, GetCCDInfoResults6>(SbigCommand.CC_GET_CCD_INFO, args, out out06);
					infoOut = out06;
					break;
				default :
					// Request codes with no case here throw before any driver call is made.
					throw new Exception("Unknown CcdInfoRequest: " + request.ToString());
			}
		}
		#endregion

		#region Low level interpretation

		public static SbigExposureStatusResult ParseExposureStatusWord(UInt16 status)
		{
			SbigExposureStatusResult result;
			// Bits 0-1 give the imaging CCD state and bits 2-3 the tracking CCD state; for status
			// 0x8006 that is 2 for imaging and 1 for tracking.
			result.ImagingCcd = (SbigExposureStatus)(status & 0x0003);
			result.TrackingCcd = (SbigExposureStatus)((status >> 2) & 0x0003);
			// Bit 15 is the trigger-wait flag, which is set in 0x8006, so that example also
			// reports IsWaitingForTrigger as true.
			result.IsWaitingForTrigger = ((status >> 15) & 0x0001) == 1;
			return result;
		}
		#endregion

		#region Internal utility functions

		private static void CheckError(Int16 result, string functionName) {
			// The signed driver code is reinterpreted as unsigned before conversion to SbigResult;
			// any nonzero value raises an SbigException named after the command.
			if ((UInt16)result != 0) {
				throw new SbigException(functionName + " error", (SbigResult)(UInt16)result);
			}
		}
		#endregion
	}
}
