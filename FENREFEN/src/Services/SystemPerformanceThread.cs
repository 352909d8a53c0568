/*
 * Measures scheduling latency by timing repeated 5 ms sleeps on a background thread. It appends
 * rows of timing, CPU time, memory and garbage collection counts to a rolling CSV file. Start
 * creates the writer with its header, then launches the thread. The loop keeps a ten-second
 * rolling window of sleep durations. It writes a row once per LogIntervalSec, or at once when a
 * single sleep overruns LogIfIntervalGreaterThanMsec.
 */
using TalviRen;
using TalviRen.Maths;
using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using Stopwatch = System.Diagnostics.Stopwatch;
using RollingStatsCalculator = TalviRen.Maths.RollingStatsCalculator;

namespace FENREFEN.Services
{
    // Periodically logs some stats about how the system is performing - different from telemetry logging which records a lot more data.
    class SystemPerformanceThread
    {
        Thread _thread = null;
        bool _keepRunning = false;
        private object _lock = new object();
        RollingFileWriter _rollingWriter;
        public double LogIntervalSec = 1.0;   // Log performance stats at this interval
        public int LogIfIntervalGreaterThanMsec = 100;  // Log if a main loop takes longer than this (only logged once per log intrval)

        public SystemPerformanceThread()
        {
        }

        public void Start()
        {
            // The writer is created before the thread starts, because the loop writes to
            // _rollingWriter directly.
            var fileName = Path.Combine(TalviRen.Paths.Fenrefen.Logs_Telemetry, "Performance.csv");
            _rollingWriter = new RollingFileWriter(fileName);
            _rollingWriter.NewFileHeader = "# UTC time, Local time, LatestIntervalMsec, MeanIntervalMsec, MinIntervalMsec, MaxIntervalMsec, TotalProcessorTimeSec, PrivProcessorTimeSec, UserProcessorTimeSec, VirtualMemSize, PrivateMemSize, WorkingSet, Gen0, Gen1, Gen2";
            _keepRunning = true;
            _thread = new Thread(PerformanceMonitorThread);
            _thread.Name = nameof(PerformanceMonitorThread);
            _thread.IsBackground = true;
            _thread.Start();
        }

        private void PerformanceMonitorThread()
        {
            var stats = new RollingStatsCalculator();
            stats.MaxAgeSeconds = 10;
            var timeSinceLastLog = Stopwatch.StartNew();
            var process = Process.GetCurrentProcess();

            while (_keepRunning)
            {
                // A requested 5 ms sleep that takes much longer shows the thread was delayed, for
                // instance by CPU load or GC pauses. With the defaults, an 80 ms sleep is logged
                // only at the interval, while a 150 ms sleep is logged immediately.
                var sw = Stopwatch.StartNew();
                Thread.Sleep(5);
                sw.Stop();
                var elapsedMsec = sw.Elapsed.TotalMilliseconds;
                stats.Add(elapsedMsec);
                if (timeSinceLastLog.Elapsed.TotalSeconds > LogIntervalSec
                    || elapsedMsec > LogIfIntervalGreaterThanMsec)
                {
                    // Process caches its figures until Refresh is called; without it the memory
                    // and CPU columns would repeat the first reading.
                    process.Refresh();
                    // Collection counts are cumulative since process start, so the difference
                    // between rows gives collections per interval.
                    var gen0Collections = GC.CollectionCount(0);
                    var gen1Collections = GC.CollectionCount(1);
                    var gen2Collections = GC.CollectionCount(2);
                    timeSinceLastLog = Stopwatch.StartNew();
                    var loopMean = 0.0;
                    var loopMin = 0.0;
                    var loopMax = 0.0;
                    // If the window holds no samples, the statistics are not read and those
                    // columns stay at zero.
                    if (stats.NumSamples > 0)
                    {
                        loopMean = stats.Mean;
                        loopMin = stats.Min;
                        loopMax = stats.Max;
                    }


                    // Invariant culture keeps '.' as the decimal separator, so locale settings
                    // cannot insert commas that would shift the CSV columns.
                    var logLine = string.Format(System.Globalization.CultureInfo.InvariantCulture, "{0}, {1}, {2:0.00}, {3:0.00}, {4:0.00}, {5:0.00}, {6:0.000000}, {7:0.000000}, {8:0.000000}, {9}, {10}, {11}, {12}, {13}, {14}",
                        Timestamp.UtcNow.YearToMillisecond(),
                        Timestamp.Now.YearToMillisecond(),
                        elapsedMsec,
                        loopMean,
                        loopMin,
                        loopMax,
                        process.TotalProcessorTime.TotalSeconds,
                        process.PrivilegedProcessorTime.TotalSeconds,
                        process.UserProcessorTime.TotalSeconds,
                        process.VirtualMemorySize64,
                        process.PrivateMemorySize64,
                        process.WorkingSet64,
                        gen0Collections,
                        gen1Collections,
                        gen2Collections);
                    _rollingWriter.WriteLine(logLine);
                }
            }
        }
    }
}
