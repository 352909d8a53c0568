using System;
using System.Text;

namespace TalviRen.Hardware.Elmo
{
	/// <summary>
	/// Simulates an external reference signal that can be provided to the 
	/// Elmo motor controller reference input in order to cause a wave
	/// reference position or velocity signal to be reproduced.
	/// </summary>
	public class ElmoSignalGenerator
	{
		public enum ControlModeType
		{
			Current = 1,
			prcmCurrent = Current,
			Velocity = 2,
			Position = 5
		}

		public enum UnitsType
		{
			CurrentAmps = 1,
			amps = CurrentAmps,
			VelocityCountsPerSec = 2,
			PositionCounts = 3
		}

		public enum WaveType
		{
			Sine = 0,
			sine = Sine,
			Square = 1
		}

		private ElmoCommSession _elmo;

		public ControlModeType ControlMode { get; set; } = ControlModeType.Current;
		public UnitsType Units { get; set; } = UnitsType.CurrentAmps;
		public double AmplitudeA { get; set; } = 0;
		public double AmplitudeB { get; set; } = 0;
		public double FrequencyA { get; set; } = 0;
		public double FrequencyB { get; set; } = 0;
		public double DCValue { get; set; } = 0;
		public double DCSlope { get; set; } = 0;
		public WaveType Wave { get; set; } = WaveType.Sine;

		public ElmoSignalGenerator(ElmoCommSession elmo)
		{
			_elmo = elmo;
		}

		/// <summary>
		/// Produce an ascending linear frequency "chirp", which is
		/// a frequency sweep used to characterize the frequency response
		/// of a closed loop control system.
		/// </summary>
		public void Chirp(double startFreq, double endFreq, double interval)
		{
			// The end frequency is never sent; the sweep stops at the last step below it. A
			// non-positive interval never advances, so the loop never ends. Example: 1 to 2 in
			// steps of 0.25 sends 1, 1.25, 1.5 and 1.75, then stops the generator.
			for (double freq = startFreq; freq < endFreq; freq += interval)
			{
				ChangeFrequency(freq);
			}
			Stop();
		}

		public void ChangeFrequency(double frequency)
		{
			FrequencyA = frequency;
			// Clearing first keeps requests queued by earlier calls out of this batch.
			_elmo.ClearRequests();
			_elmo.AddSetValueRequest("SE[3]", frequency);
			// Each batch ends with TW[80]=1, so the new setting is sent together with a fresh
			// start of the generator.
			_elmo.AddSetValueRequest("TW[80]", 1);
			_elmo.SendReceiveThrow();
		}

		public void ChangeAmplitude(double amplitude)
		{
			AmplitudeA = amplitude;
			_elmo.ClearRequests();
			_elmo.AddSetValueRequest("SE[2]", amplitude);
			_elmo.AddSetValueRequest("TW[80]", 1);
			_elmo.SendReceiveThrow();
		}

		public void ChangeFrequencyAmplitude(double frequency, double amplitude)
		{
			AmplitudeA = amplitude;
			FrequencyA = frequency;
			_elmo.ClearRequests();
			_elmo.AddSetValueRequest("SE[2]", amplitude);
			_elmo.AddSetValueRequest("SE[3]", frequency);
			_elmo.AddSetValueRequest("TW[80]", 1);
			_elmo.SendReceiveThrow();
		}

		public void ChangeFrequencyAmplitude(double frequency1, double amplitude1, double frequency2, double amplitude2)
		{
			// Both the A and B values are stored in properties, so a later SetupWave sends the
			// same values.
			AmplitudeA = amplitude1;
			FrequencyA = frequency1;
			AmplitudeB = amplitude2;
			FrequencyB = frequency2;
			_elmo.ClearRequests();
			_elmo.AddSetValueRequest("SE[2]", amplitude1);
			_elmo.AddSetValueRequest("SE[3]", frequency1);
			_elmo.AddSetValueRequest("SE[4]", amplitude2);
			_elmo.AddSetValueRequest("SE[5]", frequency2);
			_elmo.AddSetValueRequest("TW[80]", 1);
			_elmo.SendReceiveThrow();
		}

		public void SetupAndGenerateWave()
		{
			SetupWave();
			Activate();
		}

		public void SetupWave()
		{
			_elmo.ClearRequests();
			// The motor is disabled while the mode and generator setup change, and is enabled
			// again only as the last request of this same batch.
			_elmo.AddSetValueRequest("MO", 0); // Turn off motor
			_elmo.AddSetValueRequest("UM", (int)ControlMode);
			_elmo.AddSetValueRequest("SE[1]", (int)Units);
			_elmo.AddSetValueRequest("SE[2]", AmplitudeA);
			_elmo.AddSetValueRequest("SE[3]", FrequencyA);
			_elmo.AddSetValueRequest("SE[4]", AmplitudeB);
			_elmo.AddSetValueRequest("SE[5]", FrequencyB);
			_elmo.AddSetValueRequest("SE[6]", DCValue);
			_elmo.AddSetValueRequest("SE[7]", DCSlope);
			_elmo.AddSetValueRequest("SE[8]", (int)Wave);
			_elmo.AddSetValueRequest("CA[44]", 8); // Choose signal generator
			int feedAxis = 0;
			int velAxis = 0;
			int currAxis = 0;
			// Exactly one of the three axis selectors gets 4, chosen by Units rather than
			// ControlMode; the other two are written as 0.
			if (Units == UnitsType.CurrentAmps)
			{
				currAxis = 4;
			}
			else if (Units == UnitsType.VelocityCountsPerSec)
			{
				velAxis = 4;
			}
			else if (Units == UnitsType.PositionCounts)
			{
				feedAxis = 4;
			}
			_elmo.AddSetValueRequest("CA[68]", feedAxis); // Feedback axis
			_elmo.AddSetValueRequest("CA[69]", velAxis);  // Velocity axis
			_elmo.AddSetValueRequest("CA[70]", currAxis); // Current axis
			_elmo.AddSetValueRequest("CA[14]", 1); // debug scope, select output SR[1]
			_elmo.AddSetValueRequest("CA[15]", 0); // debug scope, select output SR[0]
			_elmo.AddSetValueRequest("MO", 1); // Turn on motor
			_elmo.SendReceiveThrow();
		}

		public void Activate()
		{
			// This is queued without ClearRequests, so any requests still pending on the session
			// go out in the same exchange.
			_elmo.AddSetValueRequest("TW[80]", 1); // Start signal generator!
			_elmo.SendReceiveThrow();
		}

		/// <summary>
		/// Activate the signal generator at the requested time, which must be in the future.
		/// </summary>
		public void TimedActivate(DateTime requestedActivationTimeUtc, out DateTime sendTimeUtc, out DateTime responseTimeUtc)
		{
			// The command is split in two sends. The body goes first and waits in the controller,
			// and the terminating ';' is held back until the requested moment. This keeps most of
			// the serial transfer out of the timing.
			byte[] sendBytes = Encoding.ASCII.GetBytes("TW[80]=1");

			// Send "TW[80]=1" (without a newline)
			_elmo.SendRaw(sendBytes);
			// Eight bytes are read back, matching the length of the command text sent.
			byte[] responseBytes = _elmo.RecvRaw(8);

			// Wait for the requested send time (busy spin)
			sendBytes = Encoding.ASCII.GetBytes(";");
			// This is a busy spin rather than a sleep, so the release time is not limited by timer
			// resolution. It pins a CPU core until the target time. A time already in the past
			// sends the ';' at once.
			while (HighResolutionDateTime.UtcNow < requestedActivationTimeUtc)
			{
			}

			// The timestamp is taken just before the ';' is written, and the response time just
			// after the two-byte reply. Together they bound when the generator actually started.
			sendTimeUtc = HighResolutionDateTime.UtcNow;
			_elmo.SendRaw(sendBytes);
			_elmo.RecvRaw(2);
			responseTimeUtc = HighResolutionDateTime.UtcNow;
		}

		public void Stop()
		{
			_elmo.SendReceiveThrow("TW[80]=0"); // Stop signal generator!
		}

	}
}
