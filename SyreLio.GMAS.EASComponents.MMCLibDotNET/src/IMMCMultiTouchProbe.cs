namespace SyreLio.GMAS.EASComponents.MMCLibDotNET
{
/// <summary>
/// Multi touch probe access; TouchProbeEnable hands back the touchProbeIndex that every later call
/// takes.
/// </summary>
public interface IMMCMultiTouchProbe
{
        /// <summary>
        /// Wrapper around the API for enabling touch probes on the drive.
        /// </summary>
        /// <param name="axisReference">Axis reference.</param>
        /// <param name="axisName">Axis name.</param>
        /// <param name="touchProbeConfig">Touch probe configuration.</param>
        /// <param name="dataArraySize">Data array size.</param>
        /// <param name="touchProbeIndex">Touch probe index.</param>
        /// <param name="autoSingleMode">Auto single mode.</param>
        void TouchProbeEnable(ushort axisReference, string axisName, TouchProbeConfig touchProbeConfig, uint dataArraySize, out ushort touchProbeIndex, ushort autoSingleMode);

        /// <summary>
        /// Touch probe enable
        /// </summary>
        /// <param name="axisName">Axis name</param>
        /// <param name="touchProbeConfig">Touch probe configuration</param>
        /// <param name="dataArraySize">Data array size</param>
        /// <param name="touchProbeIndex">Touch probe index</param>
        /// <param name="autoSingleMode">Auto single mode</param>
        void TouchProbeEnable(string axisName, TouchProbeConfig touchProbeConfig, uint dataArraySize, out ushort touchProbeIndex, ushort autoSingleMode);

        /// <summary>
        /// Touch probe enable
        /// </summary>
        /// <param name="axis">MMC axis</param>
        /// <param name="touchProbeConfig">Touch probe configuration</param>
        /// <param name="dataArraySize">Data array size</param>
        /// <param name="touchProbeIndex">Touch probe index</param>
        /// <param name="autoSingleMode">Auto single mode</param>
        void TouchProbeEnable(IMMCAxis axis, TouchProbeConfig touchProbeConfig, uint dataArraySize, out ushort touchProbeIndex, ushort autoSingleMode);
        
        /// <summary>
        /// Disables the touch probe and clears the associated status information (used for Signal 1 or Signal 2).
        /// </summary>
        /// <param name="touchProbeIndex">The touch probe function index</param>
        void TouchProbeDisable(ushort touchProbeIndex);

        /// <summary>
        /// Disables all touch probes
        /// </summary>
        void TouchProbeDisableAll();

        /// <summary>
        /// Gets all touch probe status.
        /// </summary>
        /// <param name="touchProbeStatus">Touch probe status</param>
        void GetTouchProbeStatus(out TouchProbeStatus touchProbeStatus);

         /// <summary>
            /// get probe data
            /// </summary>
            /// <param name="touchProbeIndex">Touch probe index</param>
            /// <param name="numberOfPoints">number Of points</param>
            /// <param name="points">points array</param>
            /// <param name="existingPoints">number of existing points</param>
        void GetTouchProbeData(ushort touchProbeIndex, ushort numberOfPoints, out  double[] points, out uint existingPoints);

        /// <summary>
            /// get probe data
            /// </summary>
            /// <param name="touchProbeIndex">Touch probe index</param>
            /// <param name="numberOfPoints">number Of points</param>
            /// <param name="points">points array</param>
            /// <param name="existingPoints">number of existing points</param>
            /// <param name="eventCount">The counter is incremented each time an event occurs. It takes only positive values = 1-65535</param>
            /// <param name="missedFlag">flag that indicates if the memory array is full or events were missed while the buffer was full
            /// 0= memory was not full
            /// 1 = memory was full
            /// </param>
            /// <param name="overflowFlag">Valid only in MULTI_LATCHED mode, for Fast multi-latched probe.
            /// flag that indicates if there exist more data that the allocated format can hold.
            /// 0= no overflow
            /// 1 = overflow
            /// </param>
        void GetTouchProbeData(ushort touchProbeIndex, ushort numberOfPoints, out  double[] points, out uint existingPoints, out uint eventCount, out ushort missedFlag, out ushort overflowFlag);

        /// <summary>
        /// Stop touch probe
        /// </summary>
        /// <param name="touchProbeIndex">Touch probe index</param>
        void TouchProbeStop(ushort touchProbeIndex);

        /// <summary>
        /// Start touch probe
        /// </summary>
        /// <param name="touchProbeIndex">Touch probe index</param>
        /// <param name="triggerType">Trigger type, 0 = Falling edge, 1 = Rising edge, rest of the values = Both edges</param>
        void TouchProbeStart(ushort touchProbeIndex, ushort triggerType);
    }

}
