/*
 * Decodes and edits the M3 status word held in RawValue. The flag properties read and write single
 * bits in place, MoveStatus covers the bits from 2 upward, and ErrorStatus narrows MoveStatus to
 * its hold states. Setters change only RawValue, so nothing reaches the device unless the caller
 * sends it.
 */
using System.Text;
using TalviRen.Datastruct;

namespace TalviRen.Hardware.Solvavo
{
	/// <summary>
	/// Bit decode of the status word returned by M3_GETSTATUS.
	/// </summary>
	public class WelteRiaM3Status
	{
		public int RawValue=0;
		/// <summary>
		/// Create new M3Status object based on raw status value.
		/// </summary>
		/// <param name="rawValue"></param>
		public WelteRiaM3Status(int rawValue)
		{
			RawValue = rawValue;
		}

		public bool IsAtPort1
		{
			get { return BitfieldHelper.IsBitSet((byte)0, RawValue); }
			set { BitfieldHelper.SetBit(0, value, ref RawValue); }
		}

		public bool IsAtPort2
		{
			get { return BitfieldHelper.IsBitSet((byte)1, RawValue); }
			set { BitfieldHelper.SetBit(1, value, ref RawValue); }
		}

		/// <summary>
		/// The setter clears mask 0x3C (bits 2 to 5) and shifts the value in. For RawValue 0x1FF
		/// and value 3 this gives 0x1C3 | 0x0C = 0x1CF. It assumes the value fits in four bits.
		/// </summary>
		public WelteRiaM3MovementStatus MoveStatus
		{
			get { return (WelteRiaM3MovementStatus)(BitfieldHelper.ExtractBits(RawValue, 2, 5)); }
			// This clears the old state bits before ORing the new value in.
			set { RawValue = (RawValue & ~(0xF << 2)) | ((int)value << 2); }
		}

		public WelteRiaM3MovementStatus ErrorStatus
		{
			get 
			{
				var result = MoveStatus;
				// Any other movement state, including ordinary motion, reports as Idle here.
				if ((result == WelteRiaM3MovementStatus.AlarmHold) ||
					(result == WelteRiaM3MovementStatus.SwitchErrorHold) ||
					(result == WelteRiaM3MovementStatus.TimeoutHold))
				{
					return result;
				}
				else
				{
					return WelteRiaM3MovementStatus.Idle;
				}
			}
		}

		public bool MotorStartPin
		{
			get { return BitfieldHelper.IsBitSet((byte)6, RawValue); }
			set { BitfieldHelper.SetBit(6, value, ref RawValue); }
		}

		public bool MotorDirectionPin
		{
			get { return BitfieldHelper.IsBitSet((byte)7, RawValue); }
			set { BitfieldHelper.SetBit(7, value, ref RawValue); }
		}

		public bool MotorReleaseBrakePin
		{
			get { return BitfieldHelper.IsBitSet((byte)8, RawValue); }
			set { BitfieldHelper.SetBit(8, value, ref RawValue); }
		}


		/// <summary>
		/// ErrorStatus is left out because it derives from MoveStatus.
		/// </summary>
		public override string ToString()
		{

			StringBuilder sb = new StringBuilder();
			sb.AppendLine(string.Format("IsAtPort1: {0}", IsAtPort1));
			sb.AppendLine(string.Format("IsAtPort2: {0}", IsAtPort2));
			sb.AppendLine(string.Format("MoveStatus: {0}", MoveStatus));
			sb.AppendLine(string.Format("MotorStartPin: {0}", MotorStartPin));
			sb.AppendLine(string.Format("MotorDirectionPin: {0}", MotorDirectionPin));
			sb.AppendLine(string.Format("MotorReleaseBrakePin: {0}", MotorReleaseBrakePin));
			return sb.ToString();
		}
	}
}
