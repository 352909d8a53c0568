/*
 * Declares a profiler simulator that is set up from an MMCProfilerSimulatorConfiguration through
 * Init or InitEx, advanced with Run, queried for recordings, counts and velocity or acceleration
 * extremes, and shut with CloseSimulator. Most methods return an int code and pass their results
 * through out or ref. Of the paired GetMaxMinVel and GetMaxAC overloads, one fills caller arrays
 * of a stated size by ref, and the other hands arrays back through out.
 */
using System;
using DraleLix.GMAS.MMCLibDotNET;

namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
    /// <summary>
    /// Represents the API for the Profiler Simulator.
    /// </summary>
    public interface IMMCProfilerSimulator
    {
        #region IMMCProfilerSimulator
        bool IsServerRunning { get;}
        int Init(MMCProfilerSimulatorConfiguration config);
        int InitEx(MMCProfilerSimulatorConfiguration config);
        void CloseSimulator();
        void RunServer();
        int Run(int runTo, out bool isProfilerFinished, out UInt32 actualCycleTime);
        int GetDataRecording(out double[][] recordingData, out double[] endPositions);
        int GetActualCycles(out UInt32 puiActualCycles);
        int GetNumOfPoints(out UInt32 puiNumOfPoints);
        int GetNumOfBlends(out UInt32 uiNumOfBlends);
        int GetDataStatistics(ref mmc_prof_sim_data_statistics_in_st structIn, ref mmc_prof_sim_data_statistics_out_st structOut);
        int GetMaxMinVel(UInt32 size, ref double[] maxVelData, ref double[] minVelData);
        int GetMaxMinVel(out double[] maxVelData, out double[] minVelData);
        int GetMaxAC(UInt32 size, ref double[] maxAcData);
        int GetMaxAC(out double[] maxAcData);
        int GetMaxAcDcDist(ref mmc_prof_sim_max_acdc_dist_in_st structIn, ref mmc_prof_sim_max_acdc_dist_out_st structOut);
        #endregion IMMCProfilerSimulator
    }
}
