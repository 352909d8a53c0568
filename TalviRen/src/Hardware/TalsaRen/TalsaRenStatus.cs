/*
 * Holds one decoded status message: header fields such as DC time, master receive time, loop
 * counts and benchmark timings, then per-axis records (twelve slots when built by FromBytes).
 * FromBytes reads the little-endian layout field by field and ToBytes writes the same layout back,
 * so the two must change together. Calculated properties convert the DC nanosecond count from the
 * 2000 epoch and the master's 1970 microsecond count to DateTime and Julian day, and compare them
 * with the local receive time. SetAxisContext adds per-axis scaling values that the packet does
 * not carry.
 */
using TalviRen.Datastruct;
using System;
using System.Text;

namespace TalviRen.Hardware.TalsaRen
{
    public class TalsaRenStatus
    {
        /// <summary>
        /// DC epoch is January 1, 2000 at 00:00:00 UTC
        /// </summary>
        public static readonly DateTime DCEpoch = new DateTime(2000, 1, 1, 0, 0, 0);

        /// <summary>
        /// Julian day number at the DC epoch's midnight; Julian days begin at noon, hence the .5.
        /// </summary>
        public const Double DCEpochJD = 2451544.5;

        /// <summary>
        /// 86,400,000,000,000 ns; the 1000L makes the product 64-bit, since it would overflow
        /// Int32.
        /// </summary>
        const Int64 NanosecondsPerDay = 1000L * 1000 * 1000 * 60 * 60 * 24;

        public DateTime TimeUdpStatusReceived;
        //--------------------------------------------
        // zoLodzMessage
        public Byte MessageVersion;
        public Byte CyclicModeState;
        public Double PDORoundTripUsec;

        public Int64 DCTimeNanoseconds;                         //Time of Data Collection event i.e. SYNC0 in DC mode.  Nanoseconds since 1-1-2000 00:00:00 UTC.

        public Int64 MasterReceiveTime1970Usec;                 //Time current UDP status packet was received by master, in microseconds since 1-1-1970 00:00:00 UTC.

        public UInt64 TotalLoops;
        public UInt32 LastCycleTimeUsec;

        public UInt32 BenchmarkAUsec;
        public UInt32 BenchmarkBUsec;
        public UInt32 BenchmarkCUsec;
        public UInt32 BenchmarkDUsec;

        public Int32 NumAxes;

        public TalsaRenAxisStatus[] Axis;

        //------------------------------------
        //Calculated values
        //
        //  Time components
        //
        public Int32 DCTimeFractionalMillisecondInNsec { get { return (Int32)(DCTimeNanoseconds % (1000L * 1000)); } }
        public DateTime DCDateTime { get { return DCTimeNSecToDateTime(DCTimeNanoseconds); } }
        public Double DCTimeJD { get { return DCTimeNSecToJulianDay(DCTimeNanoseconds); } }
        /// <summary>
        /// Microseconds become ticks via usec / 1000 * 10000, i.e. times 10: 1,500 usec is 1.5 ms
        /// and 15,000 ticks.
        /// </summary>
        public DateTime MasterReceiveDateTime { get { return new DateTime(1970, 1, 1, 0, 0, 0) + TimeSpan.FromTicks((Int64)((MasterReceiveTime1970Usec / 1000.0) * 10000.0)); } }

        /// <summary>
        /// Positive when the master received the packet after the DC event it reports.
        /// </summary>
        public Double MasterReceiveMinusDCMsec { get { return (MasterReceiveDateTime - DCDateTime).TotalMilliseconds; } }

        //
        //  Extra components, not part of the status packet nor zoLodz
        //
        public Double TcpStatusRoundTripMsec = -1.0;

        public DateTime LocalReceiveDateTimeUtc;
        public Double LocalReceiveMinusMasterReceiveMsec { get { return (LocalReceiveDateTimeUtc - MasterReceiveDateTime).TotalMilliseconds; } }
        public Double LocalReceiveMinusDCMsec { get { return (LocalReceiveDateTimeUtc - DCDateTime).TotalMilliseconds; } }

        /// <summary>
        /// Preallocates maxAxes records so parsing can fill them in place; NumAxes says how many
        /// are valid.
        /// </summary>
        public TalsaRenStatus(Int32 maxAxes)
        {
            Axis = new TalsaRenAxisStatus[maxAxes];
            for (int ax = 0; ax < maxAxes; ax++)
            {
                Axis[ax] = new TalsaRenAxisStatus();
            }
        }

        public static DateTime DCTimeNSecToDateTime(Int64 dcTimeNSec)
        {
            // Divides by 100 in floating point, and the cast truncates toward zero: 1,234,567 ns
            // gives 12,345 ticks, dropping the last 67 ns.
            Int64 ticks = (Int64)(dcTimeNSec / 1000000.0 * 10000.0);
            TimeSpan span = TimeSpan.FromTicks(ticks);

            return DCEpoch + span;
        }

        public static Int64 DateTimeToDCTimeNSec(DateTime utc)
        {
            TimeSpan timeSpan = utc - DCEpoch;
            // Inverse of DCTimeNSecToDateTime only to 100 ns resolution, since a DateTime holds
            // nothing finer.
            return timeSpan.Ticks * 100;            //nsec = 100 * ticks     (one tick is 100 nsec)
        }

        public static Double DCTimeNSecToJulianDay(Int64 dcTimeNSec)
        {
            // Example: 43,200,000,000,000 ns is half a day, giving 2451544.5 + 0.5 = 2451545.0.
            Double day = DCEpochJD + ((Double)dcTimeNSec) / NanosecondsPerDay;
            return day;
        }

        public static TalsaRenStatus FromBytes(Byte[] receivedBytes, TalsaRenAxisContext axisContext = null)
        {
            // Twelve slots, so the axis check below accepts NumAxes from 0 to 12.
            TalsaRenStatus stat = new TalsaRenStatus(12);

            // Stamped with DateTime.UtcNow at parse time, not at socket arrival.
            stat.TimeUdpStatusReceived = DateTime.UtcNow;

            // Read order defines the wire layout: a 54-byte header (1+1+4+8+8+8+4+4×4+4) then 54
            // bytes per axis, so two axes make a 162-byte packet.
            EndianStructParser p = new EndianStructParser(receivedBytes, Endianness.LittleEndian);
            stat.MessageVersion = p.GetByte();
            stat.CyclicModeState = p.GetByte();
            // Sent as a whole-microsecond Int32 and widened to Double; ToBytes casts back and
            // drops any fraction set locally.
            stat.PDORoundTripUsec = p.GetInt32();
            stat.DCTimeNanoseconds = p.GetInt64();
            stat.MasterReceiveTime1970Usec = p.GetInt64();
            stat.TotalLoops = p.GetUInt64();
            stat.LastCycleTimeUsec = p.GetUInt32();
            stat.BenchmarkAUsec = p.GetUInt32();
            stat.BenchmarkBUsec = p.GetUInt32();
            stat.BenchmarkCUsec = p.GetUInt32();
            stat.BenchmarkDUsec = p.GetUInt32();
            stat.NumAxes = p.GetInt32();

            // Checked before the loop so a bad count raises ArgumentException instead of indexing
            // past Axis.
            if (stat.NumAxes < 0 || stat.NumAxes > stat.Axis.Length)
            {
                throw new ArgumentException("Status packet axis count " + stat.NumAxes + " is outside the range 0 to " + stat.Axis.Length + ".", nameof(receivedBytes));
            }

            for (Int32 axisIndex = 0; axisIndex < stat.NumAxes; axisIndex++)
            {
                TalsaRenAxisStatus axis = stat.Axis[axisIndex];

                axis.ActualPosCounts = p.GetInt32();
                axis.DemandPosCounts = p.GetInt32();
                axis.FollowingErrorCounts = p.GetInt32();

                axis.ActualVelCountsPerSec = p.GetInt32();
                axis.DemandVelCountsPerSec = p.GetInt32();

                axis.ActualTorqueRaw = p.GetInt16();

                axis.StatusWord = p.GetUInt16();

                axis.DigitalInputs = p.GetUInt32();
                axis.StatusRegister = p.GetUInt32();

                axis.TargetPosCounts = p.GetInt32();

                axis.DigitalOutputs = p.GetUInt32();

                axis.ControlWord = p.GetUInt16();

                axis.TargetVelCountsPerSec = p.GetInt32();
                axis.TargetAccelCountsPerSec = p.GetInt32();
                axis.TargetDecelCountsPerSec = p.GetInt32();
            }

            // Runs after parsing because it only touches the first NumAxes records.
            stat.SetAxisContext(axisContext);

            return stat;
        }

        public void SetAxisContext(TalsaRenAxisContext axisContext)
        {
            if (axisContext == null)
            {
                return;
            }

            for (Int32 axisIndex = 0; axisIndex < NumAxes; axisIndex++)
            {
                // An index missing from the context returns null, and that axis keeps its existing
                // values.
                TalsaRenAxisContextValues axisColValues = axisContext.GetAxisContext(axisIndex);
                TalsaRenAxisStatus axisStatus = Axis[axisIndex];

                if (axisColValues != null)
                {
                    axisStatus.CountsPerRev = axisColValues.CountsPerRev;
                    axisStatus.ContinuousCurrentAmps = axisColValues.ContinuousCurrentAmps;
                    axisStatus.AxisID = axisColValues.AxisID;
                }
            }
        }

        /// <summary>
        /// Writes exactly the fields FromBytes reads, in the same order; receive timestamps,
        /// TcpStatusRoundTripMsec and context values are not included.
        /// </summary>
        public Byte[] ToBytes()
        {
            EndianStructBuilder b = new EndianStructBuilder(Endianness.LittleEndian);
            b.AddByte(MessageVersion);
            b.AddByte(CyclicModeState);
            b.AddInt32((Int32)PDORoundTripUsec);
            b.AddInt64(DCTimeNanoseconds);
            b.AddInt64(MasterReceiveTime1970Usec);
            b.AddUInt64(TotalLoops);
            b.AddUInt32(LastCycleTimeUsec);
            b.AddUInt32(BenchmarkAUsec);
            b.AddUInt32(BenchmarkBUsec);
            b.AddUInt32(BenchmarkCUsec);
            b.AddUInt32(BenchmarkDUsec);
            b.AddInt32(NumAxes);

            for (Int32 axisIndex = 0; axisIndex < NumAxes; axisIndex++)
            {
                TalsaRenAxisStatus axis = Axis[axisIndex];
                b.AddInt32(axis.ActualPosCounts);
                b.AddInt32((Int32)axis.DemandPosCounts);
                b.AddInt32(axis.FollowingErrorCounts);

                b.AddInt32((Int32)axis.ActualVelCountsPerSec);
                b.AddInt32((Int32)axis.DemandVelCountsPerSec);

                b.AddInt16((Int16)axis.ActualTorqueRaw);

                b.AddUInt16(axis.StatusWord);

                b.AddUInt32(axis.DigitalInputs);
                b.AddUInt32(axis.StatusRegister);

                b.AddInt32((Int32)axis.TargetPosCounts);

                b.AddUInt32(axis.DigitalOutputs);

                b.AddUInt16(axis.ControlWord);

                b.AddInt32((Int32)axis.TargetVelCountsPerSec);
                b.AddInt32((Int32)axis.TargetAccelCountsPerSec);
                b.AddInt32((Int32)axis.TargetDecelCountsPerSec);
            }

            return b.GetBytes();
        }
    }
}
