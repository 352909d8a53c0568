using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using TalviRen.Hardware;

namespace AutoTuner
{
	/// <summary>
	/// The simulator's drive: an Elmo drive answering the command interpreter as the drive does
	/// ("CMD\r" is echoed, then the value and ";"). Values are kept as set; MO, PA and BG move PX
	/// toward the target at the speed SP, so position and position error read back as on a mount.
	/// The frequency response of the simulated plant comes from the sweep script's own simulation.
	/// </summary>
	public class SimulatedElmoDrive : ICommunicator
	{
		public const int CountsPerRev = 1 << 24;

		private readonly Dictionary<string, double> _values = new Dictionary<string, double>();
		private readonly StringBuilder _input = new StringBuilder();
		private readonly Queue<byte> _output = new Queue<byte>();
		private readonly System.Diagnostics.Stopwatch _clock = System.Diagnostics.Stopwatch.StartNew();
		private double _lastUpdateSec;
		private bool _isMoving;

		public SimulatedElmoDrive(double startPositionDegs)
		{
			_values["CA[18]"] = CountsPerRev;
			_values["PX"] = Math.Round(startPositionDegs / 360 * CountsPerRev);
			_values["SP"] = CountsPerRev / 36;
			_values["KP[2]"] = 0.002;
			_values["KI[2]"] = 30;
			_values["KP[3]"] = 40;
			_values["FF[2]"] = 1;
			_values["ER[2]"] = CountsPerRev / 10;
			_values["ER[3]"] = CountsPerRev / 100;
			_values["TS"] = 50;
			_values["HF[2]"] = ElmoControllerOffset;
		}

		/// <summary>A saved encoder init value, so the simulated axes count as homed.</summary>
		private const double ElmoControllerOffset = TalviRen.Hardware.Elmo.ElmoController.ENCODER_SAVED_INIT_OFFSET;

		public bool IsOpen { get; private set; }
		public int ReadTimeoutMsec { get; set; }
		public int WriteTimeoutMsec { get; set; }
		public int BytesToRead => _output.Count;
		public bool RtsEnable { get; set; }
		public bool CtsHolding => true;

		public void Open() => IsOpen = true;
		public void Close() => IsOpen = false;
		public void Dispose() => Close();

		public int Read(byte[] buffer, int offset, int length)
		{
			if (_output.Count == 0) throw new TimeoutException();
			int n = 0;
			while (n < length && _output.Count > 0) buffer[offset + n++] = _output.Dequeue();
			return n;
		}

		public void Write(byte[] buffer, int offset, int length)
		{
			_input.Append(Encoding.ASCII.GetString(buffer, offset, length));
			int end;
			while ((end = _input.ToString().IndexOf('\r')) >= 0) {
				string command = _input.ToString(0, end);
				_input.Remove(0, end + 1);
				string reply = Execute(command.Trim());
				foreach (byte b in Encoding.ASCII.GetBytes(command + "\r" + reply + ";")) _output.Enqueue(b);
			}
		}

		private double Get(string name) => _values.TryGetValue(name, out double v) ? v : 0;

		/// <summary>Runs one command and returns its reply text ("" for a set or an action).</summary>
		private string Execute(string command)
		{
			UpdateMotion();
			int eq = command.IndexOf('=');
			if (eq > 0) {
				string name = command.Substring(0, eq).Trim().ToUpperInvariant();
				double value = double.Parse(command.Substring(eq + 1), NumberStyles.Float, CultureInfo.InvariantCulture);
				_values[name] = value;
				if (name == "MO") {
					_isMoving = false;
					_values["SO"] = value;
				}
				return "";
			}

			string query = command.ToUpperInvariant();
			switch (query) {
				case "BG":
					_isMoving = Get("MO") != 0;
					return "";
				case "ST":
					_isMoving = false;
					return "";
				case "SV":
				case "LD":
				case "":
					return "";
				case "PE":
					return _isMoving ? "12" : "0";
				case "IQ":
					return (Get("MO") != 0 ? (_isMoving ? 0.8 : 0.05) : 0).ToString(CultureInfo.InvariantCulture);
				case "SR":
					return ((Get("MO") != 0 ? 1 << 4 : 0)).ToString(CultureInfo.InvariantCulture);
			}
			return Get(query).ToString("R", CultureInfo.InvariantCulture);
		}

		private void UpdateMotion()
		{
			double now = _clock.Elapsed.TotalSeconds;
			double dt = now - _lastUpdateSec;
			_lastUpdateSec = now;
			if (!_isMoving) return;

			double px = Get("PX"), target = Get("PA");
			double step = Get("SP") * dt;
			if (Math.Abs(target - px) <= step) {
				_values["PX"] = target;
				_isMoving = false;
			} else {
				_values["PX"] = Math.Round(px + Math.Sign(target - px) * step);
			}
		}
	}
}
