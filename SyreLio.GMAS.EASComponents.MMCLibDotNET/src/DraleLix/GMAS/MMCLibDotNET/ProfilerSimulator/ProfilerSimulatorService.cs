/*
 * Exposes a native profiler-simulation DLL as a per-session WCF service with a callback contract.
 * Each public operation logs entry and exit, then calls a private wrapper; while
 * UseSeparateProcess is true, which is the default, the wrappers return -1 without touching the
 * DLL. The static handle filled by InitConnectionService is passed to every later call, so
 * OpenServer or InitConnectionService must run first. InitService stores the node type and axis
 * count that GetDataRecordingService later uses to size and fill the end positions. That method
 * chains the point-count, record-count and per-index calls to assemble the full recording.
 */
using System;
using System.Globalization;
using System.IO;
using System.ServiceModel;
using System.Threading;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using System.Runtime.InteropServices;
using System.Reflection;

namespace DraleLix.GMAS.MMCLibDotNET.ProfilerSimulator
{
	#region Service Implementation
	/// <summary>
	/// ProfiSimService
	/// </summary>
	[ServiceBehavior (InstanceContextMode = InstanceContextMode.PerSession)]
	public class ProfilerSimulatorService : IProfilerSimulatorService
	{
		internal const string ProfilerDllSupportedVersion = "1.0.0.13";

		#region DLL Message names

		#region DLL Functions
		internal const string DllFileName = "DraleLix.Maestro.ProfilerSimulator.dll";

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_InitConnection(out uint hndl);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_Init(uint hndl,
													ref MMC_PROF_SIM_INIT_ST s);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_Run(uint hndl,
													ref mmc_prof_sim_run_in_st structIn,
													ref mmc_prof_sim_run_out_st structOut);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetActualCycles(uint hndl,
															   out uint puiActualCycles);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetNumOfPoints(uint hndl,
															  out uint puiNumOfPoints);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetNumOfRecVals(uint hndl,
															   out uint puiNumOfRecVals);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetDataRecByIndex(uint hndl,
																 uint index,
																 uint size,
																 [In, Out] double[] ppdRecordingData);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_SEND_COMMAND(uint hndl,
															[In, Out] byte[] buffer,
															out uint msgSize);


		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_TEST(uint hndl,
													uint uiTest1,
													out uint puiTest2);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetNumOfBlends(uint hndl, out uint uiNumOfBlends);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetDataStatistics(uint hndl, ref mmc_prof_sim_data_statistics_in_st structIn, ref mmc_prof_sim_data_statistics_out_st structOut);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetMaxMinVel(uint hndl, uint size, [In, Out] double[] maxVelData, [In,Out] double[] minVelData);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_GetMaxAC(uint hndl, uint size, [In,Out] double[] maxAcData);

		[DllImport(DllFileName, CharSet = CharSet.Auto, CallingConvention = CallingConvention.Cdecl)]
		private static extern int MMC_PROF_SIM_MaxACDCDist(uint hndl, ref mmc_prof_sim_max_acdc_dist_in_st structIn, ref mmc_prof_sim_max_acdc_dist_out_st structOut);
		#endregion

		#endregion

		public static IProfilerSimulatorCallBackService Callback { get; set; }
		public static ManualResetEvent CloseEvent { get; set; }
		public static string LogFilePath { get; set; }

		private static bool _useSeparateProcess = true;
		public static bool UseSeparateProcess
		{
			get { return _useSeparateProcess; }
			set { _useSeparateProcess = value; }
		}

		/// <summary>
		/// Extra slots reserved after the points in each per-index buffer, giving room for the end
		/// positions the DLL writes there.
		/// </summary>
		public const int ProfilerEndPositionsGroupMax = 16;
		public const int ProfilerEndPositionsSingleAxisMax = 1;

		/// <summary>
		/// Instance fields set by InitService; because instances are per session, each session
		/// keeps its own copy while _hndl is static and shared by all sessions.
		/// </summary>
		private NC_NODE_TYPE_ENUM _lastInitNodeType;
		private uint _lastNumAxesInGroup;

		#region DLL Wrapper functions
		/// <summary>
		/// Filled by InitConnectionService and passed to every DLL call; it stays 0 if the
		/// connection never opened.
		/// </summary>
		private static uint _hndl;

		private static int MMCProfSimInitConnection(out uint hndl)
		{
			// All wrappers share this gate: in separate-process mode they zero any out values and
			// return -1 without loading the DLL.
			if (UseSeparateProcess) { hndl = 0; return -1; } //fail....
			return MMC_PROF_SIM_InitConnection(out hndl);
		}
		private static int MMCProfSimInit(uint hndl, ref MMC_PROF_SIM_INIT_ST s)
		{
			if (UseSeparateProcess)
			{ return -1; }
			return MMC_PROF_SIM_Init(hndl, ref s);
		}
		private static int MMCProfSimRun(uint hndl, ref mmc_prof_sim_run_in_st structIn, ref mmc_prof_sim_run_out_st structOut)
		{
			if (UseSeparateProcess)
			{ return -1; }
			return MMC_PROF_SIM_Run(hndl, ref structIn, ref structOut);
		}
		private static int MMCProfSimGetActualCycles(uint hndl, out uint puiActualCycles)
		{
			if (UseSeparateProcess) { puiActualCycles = 0; return -1; } //fail....
			return MMC_PROF_SIM_GetActualCycles(hndl, out puiActualCycles);
		}
		private static int MMCProfSimGetNumOfPoints(uint hndl, out uint puiNumOfPoints)
		{
			if (UseSeparateProcess) { puiNumOfPoints = 0; return -1; } //fail....
			return MMC_PROF_SIM_GetNumOfPoints(hndl, out puiNumOfPoints);
		}
		private static int MMCProfSimGetNumOfRecVals(uint hndl, out uint puiNumOfRecVals)
		{
			if (UseSeparateProcess) { puiNumOfRecVals = 0; return -1; } //fail....
			return MMC_PROF_SIM_GetNumOfRecVals(hndl, out puiNumOfRecVals);
		}
		private static int MMCProfSimGetDataRecByIndex(uint hndl, uint index, uint size, double[] ppdRecordingData)
		{
			if (UseSeparateProcess)
			{ return -1; }
			// The buffer must hold size points, one single-axis end value and 16 group end values;
			// e.g. size 100 needs at least 117 elements. The ulong cast keeps the sum from
			// wrapping for sizes near uint.MaxValue.
			if (ppdRecordingData == null || (ulong)size + 1 + ProfilerEndPositionsGroupMax > (ulong)ppdRecordingData.Length)
			{ return -1; }
			return MMC_PROF_SIM_GetDataRecByIndex(hndl, index, size, ppdRecordingData);
		}
		private static int MMCProfSimSEND_COMMAND(uint hndl, byte[] buffer, out uint msgSize)
		{
			if (UseSeparateProcess) { msgSize = 0; return -1; } //fail....
			return MMC_PROF_SIM_SEND_COMMAND(hndl, buffer, out msgSize);
		}
		private static int MMCProfSimTEST(uint hndl, uint uiTest1, out uint puiTest2)
		{
			if (UseSeparateProcess) { puiTest2 = 0; return -1; } //fail....
			return MMC_PROF_SIM_TEST(hndl, uiTest1, out puiTest2);
		}
		private static int MMCProfSimGetNumOfBlends(uint hndl, out uint uiNumOfBlends)
		{
			if (UseSeparateProcess) { uiNumOfBlends = 0; return -1; } //fail....
			return MMC_PROF_SIM_GetNumOfBlends(hndl, out uiNumOfBlends);
		}
		private static int MMCProfSimGetDataStatistics(uint hndl, ref mmc_prof_sim_data_statistics_in_st structIn, ref mmc_prof_sim_data_statistics_out_st structOut)
		{
			if (UseSeparateProcess)
			{ return -1; }
			return MMC_PROF_SIM_GetDataStatistics(hndl, ref structIn, ref structOut);
		}
		private static int MMCProfSimGetMaxMinVel(uint hndl, uint size, double[] maxVelData, double[] minVelData)
		{
			if (UseSeparateProcess)
			{ return -1; }
			// Both arrays must hold at least size elements before the DLL is allowed to write into
			// them.
			if (maxVelData == null || minVelData == null || size > (uint)maxVelData.Length || size > (uint)minVelData.Length)
			{ return -1; }
			return MMC_PROF_SIM_GetMaxMinVel(hndl, size, maxVelData, minVelData);
		}
		private static int MMCProfSimGetMaxAC(uint hndl, uint size, double[] maxAcData)
		{
			if (UseSeparateProcess)
			{ return -1; }
			if (maxAcData == null || size > (uint)maxAcData.Length)
			{ return -1; }
			return MMC_PROF_SIM_GetMaxAC(hndl, size, maxAcData);
		}
		private static int MMCProfSimMaxACDCDist(uint hndl, ref mmc_prof_sim_max_acdc_dist_in_st structIn, ref mmc_prof_sim_max_acdc_dist_out_st structOut)
		{
			if (UseSeparateProcess)
			{ return -1; }
			return MMC_PROF_SIM_MaxACDCDist(hndl, ref structIn, ref structOut);
		}

		#endregion

		/// <summary>
		/// Print the given text to the log file, with a timestamp
		/// </summary>
		/// <param name="text"></param>
		public static void PrintToLog(string text)
		{
			// Logging is off while LogFilePath is null or empty.
			if (string.IsNullOrEmpty(LogFilePath)) return;
			try
			{
				FileInfo fi = new FileInfo(LogFilePath);
				// Once the file passes 1,000,000 bytes it is renamed to the same path plus "~",
				// replacing any earlier backup, so at most one backup exists.
				if (fi.Exists && fi.Length > 1000000)
				{
					string backup = LogFilePath + "~";
					if (File.Exists(backup)) File.Delete(backup);
					fi.MoveTo(backup);
				}
				using (StreamWriter sw = new StreamWriter(LogFilePath, true))
				{
					sw.WriteLine("{0} > {1}", DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture), text);
					sw.Flush(); sw.Close();
				}
			}
			catch
			{
				//do nothing, could not write to log
			}
		}

		#region IProfilerSimService Members
		public void OpenServer()
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			// Requires a WCF operation context; the static Callback is replaced by whichever
			// session opened most recently.
			Callback = OperationContext.Current.GetCallbackChannel<IProfilerSimulatorCallBackService>();
			InitConnectionService();
			PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
		}

		/// <summary>
		/// Service method to close communication
		/// </summary>
		public void CloseServer()
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			// CloseEvent must be assigned by the host beforehand, otherwise this throws
			// NullReferenceException.
			CloseEvent.Set();
			PrintToLog("Exit from " + MethodBase.GetCurrentMethod().Name);
		}

		public int InitConnectionService()
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimInitConnection(out _hndl);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int InitService(MMC_PROF_SIM_INIT_ST s)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			// Recorded before the DLL call, so they change even when initialisation then fails.
			_lastInitNodeType = s.e_NodeType;
			_lastNumAxesInGroup = s.uiNumAxesInGroup;
			IntPtr tempPtr = Marshal.AllocHGlobal(Marshal.SizeOf(s));
			Marshal.StructureToPtr(s, tempPtr, false);
			int retVal = MMCProfSimInit(_hndl, ref s);
			Marshal.FreeHGlobal(tempPtr);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int RunService(ref mmc_prof_sim_run_in_st structIn, ref mmc_prof_sim_run_out_st structOut)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			IntPtr tempPtrIn = Marshal.AllocHGlobal(Marshal.SizeOf(structIn));
			Marshal.StructureToPtr(structIn, tempPtrIn, false);
			IntPtr tempPtrOut = Marshal.AllocHGlobal(Marshal.SizeOf(structOut));
			Marshal.StructureToPtr(structOut, tempPtrOut, false);
			// Both structs are passed by ref, so values the DLL writes into them reach the caller
			// through the ref parameters.
			int retVal = MMCProfSimRun(_hndl, ref structIn, ref structOut);
			Marshal.FreeHGlobal(tempPtrIn);
			Marshal.FreeHGlobal(tempPtrOut);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int GetActualCyclesService(out uint puiActualCycles)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetActualCycles(_hndl, out puiActualCycles);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int GetNumOfPointsService(out uint puiNumOfPoints)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetNumOfPoints(_hndl, out puiNumOfPoints);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int GetNumOfRecValsService(out uint puiNumOfRecVals)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetNumOfRecVals(_hndl, out puiNumOfRecVals);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int GetDataRecByIndexService(uint index, uint size, ref double[] ppdRecordingData)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetDataRecByIndex(_hndl, index, size, ppdRecordingData);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int SendCommandService(ref byte[] buffer, out uint msgSize)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			// The buffer is marshalled in and out, so the DLL may overwrite its contents; msgSize
			// is its reported message length.
			int retVal = MMCProfSimSEND_COMMAND(_hndl, buffer, out msgSize);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int TestService(uint uiTest1, out uint puiTest2)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimTEST(_hndl, uiTest1, out puiTest2);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}


		public int GetNumOfBlends(out uint uiNumOfBlends)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetNumOfBlends(_hndl, out uiNumOfBlends);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		public int GetDataStatistics(ref mmc_prof_sim_data_statistics_in_st structIn, ref mmc_prof_sim_data_statistics_out_st structOut)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetDataStatistics(_hndl, ref structIn, ref structOut);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}


		public int GetMaxMinVel(uint size, ref double[] maxVelData, ref double[] minVelData)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetMaxMinVel(_hndl, size, maxVelData, minVelData);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}
		public int GetMaxAC(uint size, ref double[] maxAcData)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimGetMaxAC(_hndl, size, maxAcData);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}
		public int GetMaxAcDcDist(ref mmc_prof_sim_max_acdc_dist_in_st structIn, ref mmc_prof_sim_max_acdc_dist_out_st structOut)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			int retVal = MMCProfSimMaxACDCDist(_hndl, ref structIn, ref structOut);
			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		/// the next function gets:
		/// * recordingData; an array of all the recordings vectors
		public int GetDataRecordingService(out double[][] recordingData, out double[] endPositions)
		{
			PrintToLog("Enter to " + MethodBase.GetCurrentMethod().Name);
			endPositions = null;
			recordingData = null;
			int retVal;
			uint puinNumOfPoints;
			// Any nonzero code from the count or per-index calls returns at once; in
			// separate-process mode the first call fails and both outputs stay null.
			retVal = GetNumOfPointsService(out puinNumOfPoints);
			if (retVal != 0)
			{
				PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
				return retVal;
			}

			uint puiNumOfrecVals;
			retVal = GetNumOfRecValsService(out puiNumOfrecVals);
			if (retVal != 0)
			{
				PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
				return retVal;
			}
			// One array per recorded value; with zero recorded values the loop is skipped and 0 is
			// returned.
			recordingData = new double[puiNumOfrecVals][];
			// Multi-axis groups get one slot per axis, any other node type a single slot.
			endPositions = new double[_lastInitNodeType == NC_NODE_TYPE_ENUM.NC_NODE_MULT_AXIS_TYPE ? _lastNumAxesInGroup : 1];
			for (uint i = 0; i < puiNumOfrecVals; i++)
			{
				// For 100 points this is 117 doubles: points at 0–99, single-axis end value at
				// 100, group end values from 101.
				double[] tempArr = new double[puinNumOfPoints + 1 + ProfilerEndPositionsGroupMax];
				retVal = GetDataRecByIndexService(i, puinNumOfPoints, ref tempArr);
				// A failure midway returns with the records so far filled and the rest null.
				if (retVal != 0)
				{
					PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
					return retVal;
				}

				// Only the point values are kept; the trailing end-position slots are dropped.
				recordingData[i] = new double[puinNumOfPoints];
				Array.Copy(tempArr, 0, recordingData[i], 0, puinNumOfPoints);

				//handle last index for blend moves
				if (i == 0)
				{
					if (_lastInitNodeType == NC_NODE_TYPE_ENUM.NC_NODE_MULT_AXIS_TYPE)
					{
						double[] tempEndPos = new double[_lastNumAxesInGroup];
						Array.Copy(tempArr, (int)puinNumOfPoints + 1, tempEndPos, 0, (int)_lastNumAxesInGroup);
						endPositions = tempEndPos;
					}
					else
					{
						endPositions[i] = tempArr[puinNumOfPoints];
					}
				}
			}

			PrintToLog(string.Format("Exit from {0} ({1})", MethodBase.GetCurrentMethod().Name, retVal));
			return retVal;
		}

		#endregion

	}

	#endregion

}
