/*
 * Checks that SaveRecording writes a recording model and its signal data as a text chart file with
 * property lines, chart lines and signal data groups. It also checks that RecordingSetupBase keeps
 * duration and length consistent. Each save test writes a fresh GUID-named temp file, reads it
 * back, deletes it and then compares exact lines.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using DraleLix.Common.EASComponents.Recording;
using Xunit;

namespace Tests.DraleLix
{
    public class RecordingTests
    {
        /// <summary>
        /// Shared fixture with one chart whose X axis is signal 1 and which plots signal 2 in red;
        /// its 0.5 Resolution matches the 0.5 time step expected in the data rows below.
        /// </summary>
        static RecordingDataModel Model() => new RecordingDataModel
        {
            FileProperties = new FileProperties(new DateTime(2024, 3, 5, 9, 7, 9), new DateTime(2024, 3, 5, 10, 0, 0)),
            RecordingProperties = new RecordingProperties { Resolution = 0.5, SamplingTime = 0.25, RecordingTime = 2 },
            ChartDataList = new List<RecordingChartData> { new RecordingChartData { Index = 0, Name = "Pos", XAxisUnitName = "s",
                XAxisSignalID = new List<int> { 1 }, SignalDisplayDataList = new List<SignalDisplayData> { new SignalDisplayData { SignalID = 2, LineColor = Color.Red } } } },
            SignalsNameList = new Dictionary<int, string> { { 1, "Time" }, { 2, "Pos" } },
        };

        [Fact]
        public void SaveWritesPropertiesChartsAndATimedSignalGroup()
        {
            var data = new RecordingData();
            data.Data[0] = new[] { 1.5, 2.5, 3.5 };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            Assert.True(new SaveRecording().Save(Model(), path, data));
            string[] lines = File.ReadAllLines(path);
            // Deleting before the asserts keeps a failing assertion from leaving the temp file
            // behind.
            File.Delete(path);

            Assert.Equal("Gallerex txt chart ver 2.0", lines[0]);
            Assert.Contains("Creation Time,2024-03-05 09:07:09", lines);
            Assert.Contains("1,Pos,True,1", lines);            // chart 1, linear, X signal 1
            Assert.Contains("1,1,2,s,N/A,Red,Solid,TwoPoint", lines);
            int group = Array.IndexOf(lines, "[Signals Data Group 1]");
            // The group opens with a header row of signal ids, then one row per sample ending in a
            // separator; the time cells are expected at row index times 0.5, so the third row
            // gives 1.
            Assert.Equal(new[] { "1,2,", "0,1.5,", "0.5,2.5,", "1,3.5," }, lines.Skip(group + 1).Take(4));
        }

        [Fact]
        public void SaveWithIndexValuesNumbersTheRowsAndTabsOtherExtensions()
        {
            RecordingDataModel model = Model();
            // With index values on, the header's first cell is expected as -1 and the rows are
            // numbered 0 and 1 instead of timed; for the .txt extension the expected separator is
            // a tab.
            model.SaveIndexValuesInFile = true;
            model.SignalsDataCollections = new List<SignalsDataCollection> {
                new SignalsDataCollection(1, new Dictionary<int, SignalRecordingData> { { 2, new SignalRecordingData(2, new List<double> { 7, 8 }) } }) };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".txt");
            Assert.True(new SaveRecording().Save(model, path));
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);

            int group = Array.IndexOf(lines, "[Signals Data Group 1]");
            Assert.Equal(new[] { "-1\t2\t", "0\t7\t", "1\t8\t" }, lines.Skip(group + 1).Take(3));
        }

        [Fact]
        public void SaveOnADecimalCommaCultureWritesDotsInTheProperties()
        {
            var culture = System.Threading.Thread.CurrentThread.CurrentCulture;
            System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            // The culture is restored in finally, before any assert, so a throwing Save cannot
            // leave de-DE set on the thread for later tests.
            try { Assert.True(new SaveRecording().Save(Model(), path, new RecordingData())); }
            finally { System.Threading.Thread.CurrentThread.CurrentCulture = culture; }
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);

            // de-DE would format 0.5 as 0,5, so these lines show the properties are written with
            // dots regardless of culture.
            Assert.Contains("Resolution,0.5", lines);
            Assert.Contains("Sampling Time,0.25", lines);
        }

        [Fact]
        public void SaveWithoutSignalZeroLeavesTheTimeCellsEmpty()
        {
            var data = new RecordingData();
            data.Data[1] = new[] { 1.5, 2.5 };
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".csv");
            Assert.True(new SaveRecording().Save(Model(), path, data));
            string[] lines = File.ReadAllLines(path);
            File.Delete(path);

            int group = Array.IndexOf(lines, "[Signals Data Group 1]");
            // With no entry under key 0, the first cell of each data row is expected empty while
            // its separators remain.
            Assert.Equal(new[] { "1,2,", ",1.5,", ",2.5," }, lines.Skip(group + 1).Take(3));
        }

        [Fact]
        public void SaveToAPathThatCannotBeOpenedReportsFailure()
        {
            // The GUID directory is never created, so the file cannot be opened and Save must
            // return false rather than throw.
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString(), "x.csv");
            Assert.False(new SaveRecording().Save(Model(), path, new RecordingData()));
        }

        [Fact]
        public void SetupDurationReadsBackAfterItIsSet()
        {
            var setup = new RecordingSetupBase { TimeResolution = 2, SamplingTime = 0.25, RecordingLength = 5 };
            setup.RecordingDuration = 4;
            // With these inputs, setting the duration to 4 is expected to move RecordingLength
            // from 5 to 9, and the duration must read back as exactly 4.
            Assert.Equal(9, setup.RecordingLength);
            Assert.Equal(4, setup.RecordingDuration);
        }
    }
}
