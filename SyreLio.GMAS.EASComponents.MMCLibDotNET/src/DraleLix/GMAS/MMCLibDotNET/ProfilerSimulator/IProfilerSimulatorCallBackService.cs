/*
 * Declares the callback contract through which the profiler simulator service pushes one-way text
 * messages back to its client.
 */
using System.ServiceModel;

namespace DraleLix.GMAS.MMCLibDotNET.ProfilerSimulator
{
    public interface IProfilerSimulatorCallBackService
    {
        [OperationContract(IsOneWay = true)]
        void SendCallbackMessage(string message);
    }
}
