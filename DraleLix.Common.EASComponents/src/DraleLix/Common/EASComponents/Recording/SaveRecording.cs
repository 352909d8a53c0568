/*
 * Writes a recording model to a text chart file: a header line, file properties, one
 * chart-properties row per chart, one chart-data row per displayed signal, then signal names and
 * one block per signal data collection. The three-argument Save first rebuilds the model's signal
 * collections from raw recording data, with a generated time signal under key 1 ahead of the
 * recorded signals, and then calls the two-argument Save. Chart-data rows look up each signal's X
 * key through those collections, so SignalsDataCollections must be set before writing. The
 * delimiter is a tab, or a comma for a .csv path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Globalization;

namespace DraleLix.Common.EASComponents.Recording
{
    public class SaveRecording
    {
        /// <summary>
        /// Returns false only when the StreamWriter constructor throws IOException; any other
        /// exception from opening the file, or any exception while writing, propagates to the
        /// caller.
        /// </summary>
        public bool Save(RecordingDataModel recordingDataModel, String filePath)
        {
            StreamWriter sw = null;
            try
            {
                sw = new StreamWriter(filePath);
                // With AutoFlush each WriteLine reaches the file at once, so lines written before
                // a failure stay in the file.
                sw.AutoFlush = true;
            }
            catch (IOException)
            {
                return false;
            }

            char delimiter = '\t';

            // The extension is lowercased before comparing, so "out.CSV" and "out.csv" both give a
            // comma, while "out.txt" or a path with no extension keeps the tab.
            if (Path.GetExtension(filePath).ToLower() == ".csv")
            {
                delimiter = ',';
            }
            sw.WriteLine("Gallerex txt chart ver 2.0");
            sw.WriteLine();

            // Writing the file properties.
            sw.WriteLine("[File Properties]");
            // The invariant culture keeps the date text the same whatever the machine's locale is.
            sw.WriteLine("Creation Time" + delimiter + recordingDataModel.FileProperties.CreationTime.ToString("yyyy-MM-dd hh:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            sw.WriteLine("Last Updated" + delimiter + recordingDataModel.FileProperties.LastUpdate.ToString("yyyy-MM-dd hh:mm:ss", System.Globalization.CultureInfo.InvariantCulture));
            // Numbers use the invariant culture so the decimal separator is always a dot and
            // cannot be read as the comma delimiter in a .csv file.
            sw.WriteLine("Resolution" + delimiter + Convert.ToString(recordingDataModel.RecordingProperties.Resolution, CultureInfo.InvariantCulture));
            sw.WriteLine("Sampling Time" + delimiter + Convert.ToString(recordingDataModel.RecordingProperties.SamplingTime, CultureInfo.InvariantCulture));
            sw.WriteLine("Recording Time" + delimiter + Convert.ToString(recordingDataModel.RecordingProperties.RecordingTime, CultureInfo.InvariantCulture));
            sw.WriteLine();

            // Writing the chart properties.
            sw.WriteLine("[Chart Properties]");
            sw.WriteLine("No." + delimiter + "Name" + delimiter + "X Linear" + delimiter + "X No.");
            // Charts whose SignalDisplayDataList is null are skipped here and in the chart data
            // loop, so both sections list the same charts. Index is written 1-based and X Linear
            // as True or False.
            foreach (RecordingChartData chartDataInstance in recordingDataModel.ChartDataList)
            {
                if (chartDataInstance.SignalDisplayDataList != null)
                {
                    int xKey = 0;

                    // Only the first X axis signal ID is written; an empty XAxisSignalID array
                    // throws IndexOutOfRangeException here.
                    xKey = chartDataInstance.XAxisSignalID[0];
                    sw.WriteLine(string.Format("{0}" + delimiter + "{1}" + delimiter + "{2}" + delimiter + "{3}", chartDataInstance.Index + 1, chartDataInstance.Name, (chartDataInstance.XAxisScale == ScaleTypeGallerex.Linear), xKey));
                }
            }

            sw.WriteLine();

            sw.WriteLine("[Chart Data]");
            sw.WriteLine("Display No." + delimiter + "X No." + delimiter + "Y No." + delimiter + "X Unit" + delimiter + "Y Unit" + delimiter + "Color" + delimiter + "Style" + delimiter + "Width");

            foreach (RecordingChartData recordingChartData in recordingDataModel.ChartDataList)
            {
                if (recordingChartData.SignalDisplayDataList != null)
                {
                    int xKey = 0;
                    int yKey = 0;
                    foreach (SignalDisplayData signalDisplayData in recordingChartData.SignalDisplayDataList)
                    {
                        // X No. comes from whichever signal data collection holds this signal ID,
                        // or 0 if none does; a null SignalsDataCollections throws
                        // NullReferenceException in the lookup.
                        xKey = GetXKeyBySignalId(signalDisplayData.SignalID, recordingDataModel);
                        yKey = signalDisplayData.SignalID;
                        // The Y Unit column is always written as "N/A"; color is written by its
                        // Name, and line type and size by their default string forms.
                        sw.WriteLine(string.Format("{0}" + delimiter + "{1}" + delimiter + "{2}" + delimiter + "{3}" + delimiter + "{4}" + delimiter + "{5}" + delimiter + "{6}" + delimiter + "{7}",
                            recordingChartData.Index + 1, xKey, yKey, recordingChartData.XAxisUnitName.Replace(",", ","), "N/A", signalDisplayData.LineColor.Name, signalDisplayData.LineType, signalDisplayData.LineSize));

                    }
                }
            }

            sw.WriteLine();

            WriteRecordingData(sw, recordingDataModel, delimiter);

            sw.Close();
            return true;
        }

        /// <summary>
        /// The signal data collection is rebuilt from the recording before writing; the result of
        /// the inner Save is returned.
        /// </summary>
        public bool Save(RecordingDataModel recordingDataModel, String filePath, RecordingData recordingData)
        {
            CreateSignalsDataCollection(recordingDataModel, recordingData);
            return Save(recordingDataModel, filePath);
        }


        /// <summary>
        /// Replaces any existing collections with a single collection numbered 1. Key 1 holds the
        /// time signal, and each recorded signal gets the next key in dictionary enumeration order,
        /// whatever its original key. Example: Data with keys 0 and 5, three values each,
        /// resolution 0.5 gives key 1 = [0, 0.5, 1.0] and keys 2 and 3 as the two recorded signals.
        /// </summary>
        public void CreateSignalsDataCollection(RecordingDataModel recordingDataModel, RecordingData recordingData)
        {

            recordingDataModel.SignalsDataCollections = new List<SignalsDataCollection>();

            int valuesLength = 0;
            // Get the values length.
            if (recordingData.Data.Count > 0)
            {
                // The time signal's length follows the signal under key 0 only; if key 0 is absent
                // the time signal is empty even when other signals have values.
                if (recordingData.Data.ContainsKey(0))
                {
                    valuesLength = recordingData.Data[0].Length;
                }
            }
            List<double> timeData = CreateTimeSignal(recordingDataModel.RecordingProperties.Resolution, valuesLength);

            Dictionary<int, SignalRecordingData> signalDataDictionary = new Dictionary<int, SignalRecordingData>();
            int key = 1;
            signalDataDictionary[key] = new SignalRecordingData(key, timeData);
            // Add recording Data.
            foreach (KeyValuePair<int, double[]> item in recordingData.Data)
            {
                key++;
                // A new list is built from each array, so the model's values are a separate copy
                // of the recording's arrays.
                signalDataDictionary[key] = new SignalRecordingData(key, new List<double>(item.Value));
            }
            // Insert the collection to the model.
            recordingDataModel.SignalsDataCollections.Add(new SignalsDataCollection(1, signalDataDictionary));

        } // CreateSignalsDataCollection

        // Create the time signal list. 
        private List<double> CreateTimeSignal(double recordingResolution, int valuesLength)
        {
            // Values are built by repeated addition: resolution 0.5 and length 4 give 0, 0.5, 1.0,
            // 1.5; length 0 gives an empty list.
            double currentTimeValue = 0;
            double timeStep = recordingResolution;
            List<double> timeSignalValues = new List<double>();
            for (int i = 0; i < valuesLength; i++)
            {
                timeSignalValues.Add(currentTimeValue);
                currentTimeValue += timeStep;
            }
            return timeSignalValues;
        } // CreateTimeSignal

        /// <summary>
        /// Writes the signal names, then one group per collection numbered from 1: a header row of
        /// signal keys and then one row per sample. Each key and value is followed by the
        /// delimiter, so every row ends with one. When SaveIndexValuesInFile is set, the header
        /// starts with -1 and each row starts with its 0-based row index.
        /// </summary>
        private void WriteRecordingData(StreamWriter fileToAppend, RecordingDataModel recordingDataModel, char delimiter)
        {
            fileToAppend.WriteLine("[Signal Names]");
            foreach (KeyValuePair<int, string> KeyValuePair in recordingDataModel.SignalsNameList)
            {
                fileToAppend.WriteLine(string.Format("{0}" + delimiter + "{1}", KeyValuePair.Key, KeyValuePair.Value));
            }
            int counter = 1;
            StringBuilder rawString;
            foreach (SignalsDataCollection collection in recordingDataModel.SignalsDataCollections)
            {
                rawString = new StringBuilder();
                if (recordingDataModel.SaveIndexValuesInFile == true)
                {
                    rawString.AppendFormat("{0}{1}", -1, delimiter);
                }
                foreach (int key in collection.SignalDataList.Keys)
                {
                    rawString.AppendFormat("{0}{1}", key, delimiter);
                }
                fileToAppend.WriteLine();
                fileToAppend.WriteLine(string.Format("[Signals Data Group {0}]", counter));
                // Write signal keys
                fileToAppend.WriteLine(rawString.ToString());

                // The row count is the length of the first non-empty signal, so values of a longer
                // signal beyond that count are not written.
                int maxValuesLength = GetSignalsValueLength(collection.SignalDataList);

                for (int i = 0; i < maxValuesLength; i++)
                {
                    rawString = new StringBuilder();
                    if (recordingDataModel.SaveIndexValuesInFile == true)
                    {
                        rawString.AppendFormat("{0}{1}", i, delimiter);
                    }
                    foreach (KeyValuePair<int, SignalRecordingData> keyValuePair in collection.SignalDataList)
                    {
                        // A signal shorter than the row count writes an empty cell for that row, so
                        // later columns keep their positions.
                        if (keyValuePair.Value.Values.Count > i)
                        {
                            // Values use the invariant culture so a dot is always the decimal
                            // separator.
                            rawString.AppendFormat("{0}{1}", keyValuePair.Value.Values[i].ToString(CultureInfo.InvariantCulture), delimiter);
                        }
                        else
                        {
                            rawString.Append(delimiter);
                        }
                    }
                    fileToAppend.WriteLine(rawString.ToString());
                }
                counter++;
            }
        }

        // Get the length of signals - find one signal with values length grater than 0.
        private int GetSignalsValueLength(Dictionary<int, SignalRecordingData> signalDataDictionary)
        {
            // Returns the count of the first signal in enumeration order that has any values; if
            // every signal is empty it returns 0 and the group gets only its header row.
            foreach (SignalRecordingData item in signalDataDictionary.Values)
            {
                if (item.Values.Count > 0)
                {
                    return item.Values.Count;
                }
            }
            return 0;
        }

        /// <summary>
        /// Returns the X axis signal ID of the first collection whose signal data contains the
        /// given ID, or 0 when no collection contains it.
        /// </summary>
        private int GetXKeyBySignalId(int signalId, RecordingDataModel recordingDataModel)
        {
            foreach (SignalsDataCollection collection in recordingDataModel.SignalsDataCollections)
            {
                if (collection.SignalDataList.ContainsKey(signalId))
                {
                    return collection.XAxisSignalID;
                }
            }
            return 0;
        }
    }
}
