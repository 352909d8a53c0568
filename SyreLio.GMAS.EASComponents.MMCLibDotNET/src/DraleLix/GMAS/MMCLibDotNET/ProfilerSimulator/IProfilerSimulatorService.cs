/*
 * Defines the WCF contract for driving a profiler simulator remotely. A client opens a required
 * session, receives text pushed back through IProfilerSimulatorCallBackService, and calls
 * request-reply operations that each return an int status. OpenServer and CloseServer are one-way,
 * so the caller neither waits for them nor learns their outcome, while every other operation
 * blocks for a reply. Results come back through out and ref parameters. Each struct or array
 * passed by ref is serialized to the service, and the copy the service returns replaces the
 * caller's value.
 */
using System;
using System.ServiceModel;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace DraleLix.GMAS.MMCLibDotNET.ProfilerSimulator
{
    /// <summary>
    /// SessionMode.Required limits this contract to bindings that support sessions, and the
    /// CallbackContract requires a duplex binding for SendCallbackMessage to reach the client.
    /// </summary>
    [ServiceContract
            (SessionMode = SessionMode.Required,
            CallbackContract = typeof(IProfilerSimulatorCallBackService))]
    public interface IProfilerSimulatorService
    {
        [OperationContract(IsOneWay = true)]
        void OpenServer();

        [OperationContract(IsOneWay = true)]
        void CloseServer();

        [OperationContract(IsOneWay = false)]
        int InitConnectionService();

        [OperationContract(IsOneWay = false)]
        int InitService(MMC_PROF_SIM_INIT_ST s);

        [OperationContract(IsOneWay = false)]
        int RunService(ref mmc_prof_sim_run_in_st structIn, ref mmc_prof_sim_run_out_st structOut);

        [OperationContract(IsOneWay = false)]
        int GetActualCyclesService(out UInt32 puiActualCycles);

        [OperationContract(IsOneWay = false)]
        int GetNumOfPointsService(out UInt32 puiNumOfPoints);

        [OperationContract(IsOneWay = false)]
        int GetNumOfRecValsService(out UInt32 puiNumOfRecVals);

        [OperationContract(IsOneWay = false)]
        int GetDataRecByIndexService(UInt32 index, UInt32 size, ref Double[] ppdRecordingData);

        [OperationContract(IsOneWay = false)]
        int SendCommandService(ref Byte[] buffer, out UInt32 msgSize);

        [OperationContract(IsOneWay = false)]
        int GetDataRecordingService(out Double [][] recordingData, out Double[] endPositions);

        [OperationContract(IsOneWay = false)]
        int GetNumOfBlends(out UInt32 uiNumOfBlends);

        [OperationContract(IsOneWay = false)]
        int GetDataStatistics(ref mmc_prof_sim_data_statistics_in_st structIn, 
            ref mmc_prof_sim_data_statistics_out_st structOut);

        [OperationContract(IsOneWay = false)]
        int GetMaxMinVel(uint size, ref double[] maxVelData, ref double[] minVelData);

        [OperationContract(IsOneWay = false)]
        int GetMaxAC(UInt32 size, ref Double[] maxAcData);

        [OperationContract(IsOneWay = false)]
        int GetMaxAcDcDist(ref mmc_prof_sim_max_acdc_dist_in_st structIn, ref mmc_prof_sim_max_acdc_dist_out_st structOut);
    }
}
