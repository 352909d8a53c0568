using System;
using System.Text.RegularExpressions;
using SyreLio.GMAS.EASComponents.MMCLibDotNET;

namespace TalviRenMaestro
{
    /// <summary>
    /// One Elmo drive behind the Maestro. Drive commands ("CA[41]", "HM[2]=100") go as SDO
    /// transfers: command XY[n] is object 0x3000 + 26*(X-'A') + (Y-'A'), subindex n.
    /// </summary>
    public class MaestroAxis
    {
        const int SDO_TIMEOUT_MSEC = 1000;

        // CiA 402 objects
        const ushort OBJ_ERROR_CODE = 0x603F;
        const ushort OBJ_TORQUE_ACTUAL = 0x6077;
        const ushort OBJ_SOFTWARE_POSITION_LIMIT = 0x607D;

        private readonly MMCSingleAxis _axis;
        private bool _isAuxCounterRunning = false;

        public MaestroAxis(MMCSingleAxis axis)
        {
            _axis = axis;
        }

        public void EnableMotor()
        {
            _axis.PowerOn(MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE);
        }

        public void DisableMotor()
        {
            _axis.PowerOff(MC_BUFFERED_MODE_ENUM.MC_BUFFERED_MODE);
        }

        public void ResetErrors()
        {
            _axis.Reset();
        }

        public void Stop()
        {
            _axis.Stop(MC_BUFFERED_MODE_ENUM.MC_ABORTING_MODE);
        }

        /// <summary>
        /// Moves to the target (counts) at the velocity (counts/sec); a negative acceleration
        /// leaves the controller's own. The region is not limited by this move.
        /// </summary>
        public void Goto(double targetCounts, double velCountsPerSec, double accelCountsPerSecSqr = -1.0, double region = -1.0)
        {
            if (accelCountsPerSecSqr < 0)
            {
                _axis.MoveAbsolute(targetCounts, (float)velCountsPerSec, MC_BUFFERED_MODE_ENUM.MC_ABORTING_MODE);
            }
            else
            {
                _axis.MoveAbsolute(targetCounts, (float)velCountsPerSec, (float)accelCountsPerSecSqr, (float)accelCountsPerSecSqr, 0f,
                    MC_DIRECTION_ENUM.MC_NONE_DIRECTION, MC_BUFFERED_MODE_ENUM.MC_ABORTING_MODE, 1);
            }
        }

        /// <summary>
        /// The drive's software limits; min = max means the limits are off.
        /// </summary>
        public int GetPositiveLimit()
        {
            int min = Upload(OBJ_SOFTWARE_POSITION_LIMIT, 1), max = Upload(OBJ_SOFTWARE_POSITION_LIMIT, 2);
            return min == max ? int.MaxValue : max;
        }

        public int GetNegativeLimit()
        {
            int min = Upload(OBJ_SOFTWARE_POSITION_LIMIT, 1), max = Upload(OBJ_SOFTWARE_POSITION_LIMIT, 2);
            return min == max ? int.MinValue : min;
        }

        public double GetCountsPerRev()
        {
            return GetElmoInt("CA[18]");
        }

        public double GetContinuousCurrentAmps()
        {
            ElmoCommandToObject("CL[1]", out ushort index, out byte subIndex, out _);
            _axis.UploadSDO(index, subIndex, out float amps, SDO_TIMEOUT_MSEC);
            return amps;
        }

        /// <summary>
        /// Starts the auxiliary position counter from zero; it counts the timing signal wired to
        /// the drive's auxiliary input (frequencyHz counts per second).
        /// </summary>
        public void SetupAuxPositionCounter(int frequencyHz)
        {
            GetElmoInt("PY=0");
            _isAuxCounterRunning = true;
        }

        /// <summary>
        /// Reads ("CA[41]") or sets ("HM[2]=100") a drive command; returns the value read or set.
        /// </summary>
        public int GetElmoInt(string command)
        {
            ElmoCommandToObject(command, out ushort index, out byte subIndex, out int? value);
            if (value.HasValue)
            {
                _axis.DownloadSDO(index, subIndex, value.Value, SDO_TIMEOUT_MSEC);
                return value.Value;
            }
            return Upload(index, subIndex);
        }

        public ushort AxisReference => _axis.AxisReference;

        /// <summary>
        /// The status from this axis's values in a bulk read (in the order of MaestroClient.BulkReadParameters,
        /// from the given offset); torque and, where set, the error code and aux counter come by SDO.
        /// </summary>
        public MaestroAxisStatus ReadStatus(uint[] bulk, int at)
        {
            var status = new MaestroAxisStatus();
            status.AxisStatus = (MC_STATE_SINGLE)bulk[at];
            status.StatusWord = (ushort)bulk[at + 1];
            status.PosCounts = (int)bulk[at + 2];
            status.FollowingErrorCounts = (int)bulk[at + 3] - status.PosCounts;
            status.TargetPosCounts = (int)bulk[at + 4];
            status.VelCountsPerSec = (int)bulk[at + 5];
            status.TargetVelCountsPerSec = (int)bulk[at + 6];
            int inputs = (int)bulk[at + 7];
            status.RawTorque = (short)Upload(OBJ_TORQUE_ACTUAL, 0);
            // General-purpose inputs start at bit 16 of the digital inputs object.
            status.Input1 = (inputs & (1 << 16)) != 0;
            status.Input2 = (inputs & (1 << 17)) != 0;
            if (status.HasError)
            {
                status.LastEmergencyCode = Upload(OBJ_ERROR_CODE, 0) & 0xFFFF;
            }
            if (_isAuxCounterRunning)
            {
                status.AuxPositionValue = GetElmoInt("PY");
            }
            return status;
        }

        private int Upload(ushort index, byte subIndex)
        {
            _axis.UploadSDO(index, subIndex, out int value, SDO_TIMEOUT_MSEC);
            return value;
        }

        private static void ElmoCommandToObject(string command, out ushort index, out byte subIndex, out int? value)
        {
            var m = Regex.Match(command.Trim(), @"^([A-Za-z]{2})(?:\[(\d+)\])?(?:=(-?\d+))?$");
            if (!m.Success)
            {
                throw new ArgumentException("Unsupported drive command: " + command);
            }
            string name = m.Groups[1].Value.ToUpperInvariant();
            index = (ushort)(0x3000 + 26 * (name[0] - 'A') + (name[1] - 'A'));
            subIndex = m.Groups[2].Success ? byte.Parse(m.Groups[2].Value) : (byte)0;
            value = m.Groups[3].Success ? int.Parse(m.Groups[3].Value) : (int?)null;
        }
    }
}
