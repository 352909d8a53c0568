using System.Collections.Generic;
using NLog;

namespace AltaNix.SystemTester
{
	/// <summary>The axes a production test can drive.</summary>
	public enum TestAxisId
	{
		Azimuth,
		Altitude,
		RoboticPiggybackMount,
		EnclosureRotation,
		EnclosureShutter,
		EnclosureWindow,
		Focuser1,
		Focuser2,
		Rotator1,
		Rotator2,
	}

	/// <summary>
	/// One axis under test, as a test script sees it: units are degrees for a rotary axis and
	/// microns for a linear one (IsLinearAxis). GetBasicStatus refreshes the state members.
	/// </summary>
	public abstract class SystemTestMotionController
	{
		private static readonly Logger _log = LogManager.GetCurrentClassLogger();

		public abstract bool IsConnected { get; }
		public abstract void DisableMotor();
		public abstract void EnableMotor();
		public abstract void Stop();
		public abstract void GetDriveSettings();
		public abstract void GetBasicStatus();
		public abstract string GetString(string command);
		public abstract int GetInt(string command);
		public abstract double GetDouble(string command);
		internal abstract void Goto(double target_Degs_Microns, double maxVelPerSec_Degs_Microns);
		public abstract void SendCommand(string rawCommand);
		internal abstract void SetAccelPerSec_Degs_Microns(double accelPerSecSqr_Degs_Microns);
		public abstract void SetControllerLimitsEnabled(bool isEnabled);

		public TestAxisId DefaultAxis { get; set; }
		public bool IsLinearAxis { get; set; }
		public double CountsPerDegOrMicron { get; protected set; } = 1;
		public bool HasHallSensors { get; protected set; }
		public double Position_Degs_Microns { get; protected set; }
		public double PositionError_Arcsec_Microns { get; protected set; }
		public double VelocityPerSec_Degs_Microns { get; protected set; }
		public double CurrentAmps { get; protected set; }
		public double HeatsinkTempF { get; protected set; }
		public bool IsMotorEnabled { get; protected set; }
		public bool IsGotoFinished { get; protected set; }
		public bool HallAState { get; protected set; }
		public bool HallBState { get; protected set; }
		public bool HallCState { get; protected set; }
		public string[] InputNames { get; protected set; } = new string[0];
		public bool[] Inputs { get; protected set; } = new bool[0];

		/// <summary>The last error SetError reported; null after ClearErrors.</summary>
		public string Error { get; private set; }

		protected void Log(string message)
		{
			_log.Info($"{DefaultAxis}: {message}");
		}

		protected void SetError(string error)
		{
			if (error != Error) Log("Error: " + error);
			Error = error;
		}

		protected void ClearErrors()
		{
			Error = null;
		}
	}

	/// <summary>
	/// One line of a test script: Begin runs once, then Step runs until it returns false.
	/// </summary>
	abstract class ScriptCommand
	{
		protected ScriptCommand(int scriptLineNumber, string scriptLineText)
		{
			ScriptLineNumber = scriptLineNumber;
			ScriptLineText = scriptLineText;
		}

		public int ScriptLineNumber { get; }
		public string ScriptLineText { get; }

		public abstract void Begin(SystemTester env);
		public abstract bool Step(SystemTester env);
	}

	/// <summary>
	/// Runs a test script against one axis, line after line, and logs what it does.
	/// </summary>
	class SystemTester
	{
		private static readonly Logger _log = LogManager.GetCurrentClassLogger();

		public SystemTester(SystemTestMotionController motionController)
		{
			MotionController = motionController;
		}

		public SystemTestMotionController MotionController { get; }

		public void LogInfo(string message)
		{
			_log.Info(message);
		}

		public void Run(IEnumerable<ScriptCommand> script)
		{
			foreach (var command in script)
			{
				LogInfo($"Line {command.ScriptLineNumber}: {command.ScriptLineText}");
				command.Begin(this);
				while (command.Step(this))
				{
					MotionController.GetBasicStatus();
				}
			}
		}
	}
}
