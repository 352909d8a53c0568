/*
 * Holds a shutter axis status as two codes, operation and limit-switch state. It converts between
 * the packed one-byte form, the two-byte form and a ShutterSingleState. The state mapping lets the
 * operation decide first and consults the limits only when the axis is idle or braking.
 */
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Solvavo
{
    public class ShutterAxisStatus
    {
        public ShutterAxisLimitState Limits;
        public ShutterAxisOperation Operation;

        public static ShutterAxisStatus FromSingleByte(byte b)
        {
            var result = new ShutterAxisStatus();
            // The low nibble carries the limits and the high nibble the operation: 0x23 gives
            // limits 3 and operation 2.
            result.Limits = (ShutterAxisLimitState)(b & 15);
            result.Operation = (ShutterAxisOperation)((b >> 4) & 15);
            return result;
        }
        public static ShutterAxisStatus FromSeparateBytes(byte operation, byte limits)
        {
            var result = new ShutterAxisStatus();
            // Unlike FromSingleByte, these bytes are taken whole, without masking to four bits.
            result.Limits = (ShutterAxisLimitState)limits;
            result.Operation = (ShutterAxisOperation)operation;
            return result;
        }
        public byte ToSingleByte()
        {
            // Inverse of FromSingleByte for codes 0–15; operation 2 and limits 3 pack to 0x23.
            return (byte)((byte)Operation << 4 | (byte)Limits);
        }
        public byte[] ToFlxStatusPayload()
        {
            // Operation comes first, the same order FromSeparateBytes takes its arguments.
            return new byte[] { (byte)Operation, (byte)Limits };
        }

        // TSX's conversion of processed status bytes to shutter state.
        public ShutterSingleState ToFlapperShutterState()
        {
            var s = this;

            {
                // Timeout maps to its own error; the four other fault operations below all map to
                // ErrorMotorFault.
                if (s.Operation == ShutterAxisOperation.FLX_OP_TIMEOUT) { return ShutterSingleState.ErrorTimeoutFindingSwitch; }

                if (s.Operation == ShutterAxisOperation.FLX_OP_FAULT) { return ShutterSingleState.ErrorMotorFault; }

                if (s.Operation == ShutterAxisOperation.FLX_OP_OVERCURRENT) {  return ShutterSingleState.ErrorMotorFault; }

                if (s.Operation == ShutterAxisOperation.FLX_OP_MOTNSTARTERR) {  return ShutterSingleState.ErrorMotorFault; }

                if (s.Operation == ShutterAxisOperation.FLX_OP_MOTNRUNERR) { return ShutterSingleState.ErrorMotorFault; }

                if (s.Operation == ShutterAxisOperation.FLX_OP_OPENING) { return ShutterSingleState.Opening; }

                if (s.Operation == ShutterAxisOperation.FLX_OP_CLOSING) { return ShutterSingleState.Closing; }

                // Any limit value or operation not matched in these checks falls through to
                // Unknown.
                if (s.Operation == ShutterAxisOperation.FLX_OP_IDLE || s.Operation == ShutterAxisOperation.FLX_OP_BRAKING)
                {
                    if (s.Limits == ShutterAxisLimitState.FLX_STATUS_CLOSED) { return ShutterSingleState.Closed; }

                    if (s.Limits == ShutterAxisLimitState.FLX_STATUS_BETWEEN) { return ShutterSingleState.InBetween; }

                    if (s.Limits == ShutterAxisLimitState.FLX_STATUS_OPEN) { return ShutterSingleState.Open; }

                    if (s.Limits == ShutterAxisLimitState.FLX_STATUS_ERR) { return ShutterSingleState.ErrorInvalidSwitchState; }

                    return ShutterSingleState.Unknown;
                }

                return ShutterSingleState.Unknown;
            }

        }

    }
}
