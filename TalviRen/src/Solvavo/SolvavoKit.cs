using System;

namespace TalviRen.Solvavo
{
	/// <summary>
	/// Describes a complete SOLVAVO unit.
	/// Provides access to the focuser and rotator (if relevant) interfaces.
	/// </summary>
	public class SolvavoKit : IDisposable
	{
		/// <summary>
		/// Both axes share this one session, so they also share a single serial port and its
		/// direction state.
		/// </summary>
		private SolvavoCommSession _comm;

		public SolvavoAxis Rotator { get; private set; }
		public SolvavoAxis Focuser { get; private set; }

		public SolvavoKit()
		{
			// false selects RTS/CTS flow control and echo reading.
			_comm = new SolvavoCommSession(false);
			Focuser = new SolvavoAxis(SolvavoAddress.FocusAndTemp, _comm);
			Rotator = new SolvavoAxis(SolvavoAddress.RotatorAndFan, _comm);
		}

		/// <summary>
		/// Clean up the port when we're destroyed
		/// </summary>
		public void Dispose()
		{
			// After Dispose, Connect and IsConnected throw NullReferenceException because _comm is
			// null.
			if (_comm != null)
			{
				_comm.Dispose();
				_comm = null;
			}
		}

		public void Connect(string comPortName) { _comm.Connect(comPortName); }
		public void Disconnect() { _comm.Disconnect(); }
		public bool IsConnected { get { return _comm.IsConnected; } }
	}
}
