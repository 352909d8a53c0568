/*
 * Network access is keyed by a handle set with SetHandle and read with GetHandle. The remaining
 * members read communication diagnostics, statistics and network info, and reset them.
 */
using System.Collections.Generic;
namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
public interface IMMCNetwork
{

    #region Properties
    bool IsValid { get; }

    #endregion Properties
    void SetHandle(int handle);
    int GetHandle();
    void GetCommDiagnostics(ref MmcCommdiagnostics stOutParams);
    void GetCommDiagnosticsEx(ref MmcCommDiagnosticsEx stOutParams);
    /// <summary>
    /// The slave count is a byte, so a single call names at most 255 slaves.
    /// </summary>
    int GetNetworkInfoEx(ushort[] slaves, byte slaveNumber, ref MMCComStatisticsEx stat) ;
    int GetNetworkInfo(ushort axisRef, ref MmcCommstatistics stOutParams);
    int GetNetworkInfo(ref MmcNetworkInfo stOutParams);
    void ResetCommDiagnostics(ref short error, ref ushort status);
    void ResetCommDiagnostics(ref MmcResetNetworkDiagnostic dg);
    void ResetCommStatistics(ref short error, ref ushort status);
    void ResetCommStatistics(ref MmcResetNetworkStatistic stat);

    /// <summary>
    /// Returns the slave scan aliases for a device on the EtherCAT network.
    /// </summary>
    /// <returns></returns>
    List<MmcScanAlias> GetSlaveScanAlias();
}
}
