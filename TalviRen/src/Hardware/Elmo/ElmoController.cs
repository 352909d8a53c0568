using System;
using System.Linq;

namespace TalviRen.Hardware.Elmo
{
    /// <summary>
    /// Static helpers that run multi-step configuration sequences on a drive through an
    /// ElmoCommSession.
    /// </summary>
    public class ElmoController
    {
        // The last encoder init value is saved in HF[2] with this offset added,
        // so that a stored value of 0 means that no init value has been saved.
        public const int ENCODER_SAVED_INIT_OFFSET = 1000000000;


		/// <summary>
		/// Save the drive's current parameters to flash (SV).
		///
		/// Disables motor during the save, and re-enables it if it was active.
		/// Returns how long the operation took in msec.
		/// </summary>
		public static double SaveToFlash( ElmoCommSession _elmo )
		{
			// motor off before running commands
			bool wasActive = _elmo.GetInt( "SO" ) != 0;
			// The SO query above cleared the queue, so the batch is built after it.
			_elmo.ClearRequests();
			_elmo.AddCommandRequest( "MO=0" );
			_elmo.AddCommandRequest( "SV" );
			if( wasActive )
				_elmo.AddCommandRequest( "MO=1" );

			// Save to flash is slow
			System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();
			// The longer 2000 ms timeout allows for the slow flash write.
			_elmo.SendReceiveThrow(2000);
			timer.Stop();
			return timer.Elapsed.TotalMilliseconds;
		}


		/// <summary>
		/// Load the drive's parameters from flash (LD).
		/// 
		/// Disables motor during the load, and re-enables it if it was active.
		/// Returns how long the operation took in msec.
		/// </summary>
		public static double LoadFromFlash( ElmoCommSession _elmo )
		{
			// motor off before running commands
			bool wasActive = _elmo.GetInt( "SO" ) != 0;
			_elmo.ClearRequests();
			_elmo.AddCommandRequest( "MO=0" );
			_elmo.AddCommandRequest( "LD" );
			if( wasActive )
				_elmo.AddCommandRequest( "MO=1" );

			System.Diagnostics.Stopwatch timer = System.Diagnostics.Stopwatch.StartNew();
			_elmo.SendReceiveThrow( 2000 );
			timer.Stop();
			return timer.Elapsed.TotalMilliseconds;
		}


		/// <summary>
		/// Absolute software-switch encoders don't persist their absolute position from one boot to the next,
		/// and will often assign a random value to their first position.
		///
		/// This is our workaround, modifying the encoder offset (CA[91]) so that the
		/// position reads as the given value in degrees.
		///
		/// To accomplish this, this function:
		/// 1. Checks that the feedback encoder type (CA[41]) is 5 (software switch absolute encoder).
		/// 2. Disables the motor.
		/// 3. Offsets CA[91] so the current position maps to the requested angle.
		/// 4. Sets feedback encoder type to 0 and then back to 5.
		/// 5. Re-enables the motor if it was active.
		/// </summary>
		public static void SetAbsoluteEncoderDegs( ElmoCommSession _elmo, double valueDegs )
		{
			int encoderType = _elmo.GetInt( "CA[41]" );
			// Type 5 must be confirmed before changing CA[91], since the offset formula assumes
			// that encoder type.
			bool wasAbsEncSoftSwitch = encoderType == 5;
			if (!wasAbsEncSoftSwitch)
				throw new InvalidOperationException(
                    string.Format( "This only works on absolute encoders. This drive is configured with encoder type CA[41]={0}", encoderType ) );

			// Turn motor off before any commands
			bool wasActive = _elmo.GetInt("SO") != 0;

			_elmo.SendCommand( "MO=0" );
			// The drive evaluates the expression; CA[18]*deg/360 converts degrees to counts, e.g.
			// 90 deg at 4096 counts gives 1024.
			_elmo.SendCommand( string.Format( System.Globalization.CultureInfo.InvariantCulture, "CA[91]=CA[91]-PX+CA[18]*{0}/360", valueDegs ) );
			// Switching the type to 0 and back makes the new offset take effect.
			_elmo.SendCommand( "CA[41]=0" );
			_elmo.SendCommand( "CA[41]=5" );

			// Turn motor back on
			if( wasActive )
				_elmo.SendCommand( "MO=1" );
		}


		public static void ResetTemporaryEncoderOffsets( ElmoCommSession _elmo )
		{
			// Turn motor off before any commands
			bool wasActive = _elmo.GetInt("SO") != 0;
			
			// Save encoder type so it can be restored
			int oldEncoderType = _elmo.GetInt( "CA[41]" );

			// Switch encoder type to 0 and back to reset the encoder
			_elmo.SendCommand( "MO=0" );
			// Each step is a separate round-trip, so a failure part way leaves the motor off.
			_elmo.SendCommand( "CA[41]=0" );
			// Restore the original encoder type
			_elmo.SendCommand( string.Format( "CA[41]={0}", oldEncoderType ) );

			// Turn motor back on
			if( wasActive )
				_elmo.SendCommand( "MO=1" );

			// Reset encoder init value since it's back to being initialized
			ClearLastEncoderInitValue( _elmo );
		}


		/// <summary>
		/// Shift the motor position by the given number of degrees, using
		/// stationary homing commands which change the position without
		/// causing the motor to move.
		/// </summary>
		public static void OffsetEncoderDegs( ElmoCommSession _elmo, double offsetDegs )
		{
			// Homing needs native counts
			int encoderResolution = _elmo.GetInt( "CA[18]" );
			// For example 10 deg at 36000 counts per revolution rounds to 1000 counts.
			int offsetCounts = Maths.MathUtil.RoundInt( offsetDegs / 360 * encoderResolution );

			// Send all homing settings at once
			_elmo.ClearRequests();
			_elmo.AddCommandRequest( "HM[3]=0" ); // Offsetting to zero
			_elmo.AddCommandRequest( "HM[4]=2" ); // Homing to the motor's position to remain stationary
			_elmo.AddCommandRequest( "HM[5]=0" ); // Index pulse, zero
			// Offset is relative to the current PX, whereas SetEncoderCounts sets an absolute
			// value.
			_elmo.AddCommandRequest( string.Format( "HM[2]=PX+{0}", offsetCounts ) );
			_elmo.AddCommandRequest( "HM[1]=1" ); // +1 = Clockwise, -1 = Counter-Clockwise, 0 = hold position
			_elmo.SendReceiveThrow();
		}


		/// <summary>
		/// Set the motor position to the given angle in degrees,
		/// converted to native encoder counts.
		/// </summary>
		public static void SetEncoderDegs( ElmoCommSession _elmo, double newPosDegs )
		{
			int encoderResolution = _elmo.GetInt( "CA[18]" );
			int newPosCounts = Maths.MathUtil.RoundInt( newPosDegs / 360 * encoderResolution );
			SetEncoderCounts( _elmo, newPosCounts );
		}


		/// <summary>
		/// Set the motor position to the given number of encoder counts, using
		/// stationary homing commands which change the position without
		/// causing the motor to move.
		/// </summary>
		public static void SetEncoderCounts( ElmoCommSession _elmo, int newPosCounts )
		{
			// HM[3]=0 for Zero Offset Homing.
			// HM[4]=2 Stationary Motor during the Zero Homing.
			// HM[5]=0 Ignore Index Pulse.
			// HM[1]=1 arms the homing.
			_elmo.ClearRequests();
			_elmo.AddCommandRequest( "HM[3]=0" );
			_elmo.AddCommandRequest( "HM[4]=2" );
			_elmo.AddCommandRequest( "HM[5]=0" );
			// Homing sets the encoder to the requested counts
			_elmo.AddCommandRequest( string.Format( "HM[2]={0}", newPosCounts ) );
			_elmo.AddCommandRequest( "HM[1]=1" );
			_elmo.SendReceiveThrow();
		}


		/// <summary>
		/// Has an encoder init value been saved on the drive?
		/// </summary>
		public static bool IsEncoderInitialized( ElmoCommSession drive )
		{
			int enocderInitValue;
			return GetLastEncoderInitValue( drive, out enocderInitValue );
		}


		/// <summary>
		/// Store the encoder init value after a call to ResetTemporaryEncoderOffsets(_elmo).
		/// </summary>
		public static void SetLastEncoderInitValue( ElmoCommSession drive, int encoderInitValue )
		{
			// A zero value is reserved for "not saved"; an init value of -1000000000 would collide
			// with it, and values above about 1147483647 overflow.
			int encoderSavedInitValue = encoderInitValue + ENCODER_SAVED_INIT_OFFSET;
			drive.SetValue( "HF[2]", encoderSavedInitValue );
		}


		public static void ClearLastEncoderInitValue( ElmoCommSession drive )
		{
			drive.SetValue( "HF[2]", 0 );
		}


		public static bool GetLastEncoderInitValue( ElmoCommSession drive, out int lastInitValue )
		{
			int encoderInitValue = drive.GetInt( "HF[2]" );
			if( encoderInitValue == 0 )
			{
				// int.MinValue is a marker only; callers must test the return value.
				lastInitValue = int.MinValue;
				return false;
			}

			lastInitValue = encoderInitValue - ENCODER_SAVED_INIT_OFFSET;
			return true;
		}


        /// <summary>
        /// PS return value formatter
        /// </summary>
        public static string ProgramStatusToString( int progStatus )
        {
            switch (progStatus)
            {
                case -2:
                    return "No on-board program";

                case -1:
                    return "Program not running";

                case 0:
                    return "Program halted (paused)";

                case 1:
                    return "Program running";

                default:
                    return string.Format("Unknown PS value: {0}", progStatus);
            }
        }
    }
}
