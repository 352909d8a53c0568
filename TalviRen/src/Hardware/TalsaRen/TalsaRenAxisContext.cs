/*
 * Keeps per-axis settings keyed by axis index: AddAxisContext stores counts per revolution,
 * continuous current and a rotary switch ID cast to ElmoRotarySwitchID, and GetAxisContext returns
 * that entry or null. TalsaRenStatus.SetAxisContext copies these values onto parsed axis statuses.
 */
using TalviRen.Hardware.Elmo;
using System;
using System.Collections.Generic;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenAxisContext
    {
        public Dictionary<Int32, TalsaRenAxisContextValues> AxisIndexToContext { get; } = new Dictionary<int, TalsaRenAxisContextValues>();

        public void AddAxisContext(Int32 axisIndex, Double countsPerRev, Double continuousCurrentAmps, UInt16 rotarySwitchID)
        {
            // Indexer assignment, so adding the same axis index again replaces the earlier values
            // rather than throwing.
            AxisIndexToContext[axisIndex] = new TalsaRenAxisContextValues(countsPerRev, continuousCurrentAmps, rotarySwitchID);
        }

        public TalsaRenAxisContextValues GetAxisContext(Int32 axisIndex)
        {
            TalsaRenAxisContextValues colAxisIndexContext;
            if (AxisIndexToContext.TryGetValue(axisIndex, out colAxisIndexContext))
            {
                return colAxisIndexContext;
            }
            else
            {
                // Callers must handle null for an index never added; SetAxisContext then leaves
                // that axis untouched.
                return null;
            }
        }
    }

    public class TalsaRenAxisContextValues
    {
        public ElmoRotarySwitchID AxisID { get; private set; } = ElmoRotarySwitchID.None;
        public Double CountsPerRev { get; private set; } = 1.0;
        public Double ContinuousCurrentAmps { get; private set; } = 0.0;

        public TalsaRenAxisContextValues(Double countsPerRev, Double continuousCurrentAmps, UInt16 rotarySwitchID)
        {
            CountsPerRev = countsPerRev;
            ContinuousCurrentAmps = continuousCurrentAmps;
            AxisID = (ElmoRotarySwitchID)rotarySwitchID;
        }
    }
}
