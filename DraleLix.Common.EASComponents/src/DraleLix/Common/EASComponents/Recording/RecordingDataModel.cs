/*
 * Gathers one recording: chart definitions, signal names by id, index signals, data collections,
 * recording, file and trigger properties, and whether index values are saved. Every member starts
 * null or false until assigned.
 */
namespace DraleLix.Common.EASComponents.Recording;

using System.Collections.Generic;

public class RecordingDataModel
{
        public List<RecordingChartData> ChartDataList { get; set; }

        public Dictionary<int, string> SignalsNameList { get; set; }

        public List<int> IndexSignals { get; set; }

        public List<SignalsDataCollection> SignalsDataCollections { get; set; }

        public RecordingProperties RecordingProperties { get; set; }

        public FileProperties FileProperties { get; set; }

        public TriggerLocationProperties TriggerLocationProperties { get; set; }

        public bool SaveIndexValuesInFile { get; set; }
}
