using SyreLio.GMAS.EASComponents.MMCLibDotNET;
using DraleLix.Common.EASComponents.Recording;
using System;
using System.Linq;

namespace DraleLix.GMAS.MMCLibDotNET.Recording
{
    public interface IMaestroRecording
    {
        #region Recording methods

        /// <summary>
        /// Identifies the controller connection that the recording runs on.
        /// </summary>
        int ConnectionHandle { get; set; }
        /// <summary>
        /// Gets or sets the auto Interval. When auto Interval is 0 it means no auto update, and the user 
        /// should read data, otherwise MMCRecording will update data automatically, and the user can subscribe
        /// to updates.
        /// </summary>
        double AutoInterval { get; set; }

        /// <summary>
        /// Occurs when [accept result event] is called.
        /// </summary>
        event EventHandler AcceptResultEvent;

        /// <summary>
        /// Configure the recording before calling StartRecording.
        /// </summary>
        void ConfigureRecording(MaestroRecordingSetup setup);

        /// <summary>
        /// Returns whether the recording started.
        /// </summary>
        bool StartRecording();

        RecordingStatus GetRecordingStatus();
        /// <summary>
        /// Retrieves recording information and data from GMAS.
        /// Information of all the configured signals is retrieved with number of samples per signal.
        /// 
        /// Optional parameter that specifies which buffer (1-6) signals are returned from.
        /// "-1" for using current cyclic Buffer. Specifying buffer # is possible only in "User Sync" mode.
        /// Default value: -1.
        /// 
        /// For normal use case, where you start recording and stopping it after getting the trigger , it better use 
        /// RecordingData UploadRecordingData() method and not use unsupported  GetBufferInfo() and UploadBuffer();
        /// Those last two methods are engineering special methods that you really need in special engineering use 
        /// cases.
        /// 
        /// Use it only after the recording has stopped.
        /// Additionally, before reading "FinalPointNumber" or "DataMatrix":
        /// 1. If specific buffer is required (by calling with input value), call GetBufferInfo() first.
        /// 2. If current cyclic buffer is required - no prior configurations are needed.
        /// In case GetBufferInfo() isn't called and specific buffer needed, some data might be corrupted during read process.
        /// </summary>
        RecordingData UploadRecordingData(int? bufferIndex = null);

        /// <summary>
        /// Retrieves recording buffer from GMAS, by buffer index (1-6) and double  data.
        /// Buffer number must be taken from GetBufferInfo().
        /// The signal data is stored in "double[,]" variable, sorted by signal ID.
        /// Use it only after the recording has stopped.
        /// </summary>
        RecordingData UploadBuffer(int? bufferIndex = null);

        /// <summary>
        /// Stops the recording.
        /// </summary>
        void StopRecording();

        /// <summary>
        /// Returns raw integer samples. FormDataArrayN then extracts one signal's series from them
        /// into vx.
        /// </summary>
        int[] UploadRecordingDataBuff(int? bufferIndex = null);
        void FormDataArrayN(int signalNum, int[] input, ref double[] vx);

        #endregion
    }
}
