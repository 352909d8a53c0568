using System;
using TalviRen.Astro;
using TalviRen.Hardware.Elmo;
using TalviRen.Maths;

namespace AutoTuner
{
	/// <summary>How the drives are reached: one IP per axis (direct, Maestro or ECat), or an L-Series mount.</summary>
	public enum MountInterface
	{
		UDP,
		LMount
	}

	/// <summary>The last status read from one axis drive.</summary>
	public class MountAxisStatus
	{
		public bool IsMotorEnabled;
		public Angle Pos = Angle.FromDegs(0);
		public int PosTicks;
		public Angle PosError = Angle.FromDegs(0);
		public int PosErrorTicks;
		public double CurrentAmps;
	}

	/// <summary>
	/// The two axis drives of the mount being tuned, each an ElmoCommSession that lives as long as
	/// the program (the tuning windows hold them), connected by Connect and closed by Disconnect.
	/// </summary>
	public class Mount
	{
		/// <summary>The drives' command interpreter port, for UDP and for the L-mount's Ethernet board (axis 1 on the next port).</summary>
		public const int ElmoPort = 5001;

		public ElmoCommSession Axis0 { get; } = new ElmoCommSession("Axis0");
		public ElmoCommSession Axis1 { get; } = new ElmoCommSession("Axis1");
		public ElmoCommSession[] Axis => new[] { Axis0, Axis1 };
		public MountAxisStatus[] AxisStatus { get; } = { new MountAxisStatus(), new MountAxisStatus() };
		public MountType Geometry { get; set; } = MountType.AltAz;
		public bool IsSimulated { get; private set; }
		public int[] CountsPerRev { get; } = new int[2];

		public bool IsConnected => Axis0.IsConnected && Axis1.IsConnected;

		public string AxisName(int axis)
		{
			if (Geometry == MountType.AltAz) return axis == 0 ? "Azimuth" : "Altitude";
			return axis == 0 ? "RA" : "Dec";
		}

		/// <summary>Opens both drives the way the settings say (or the simulator) and reads their encoder resolution.</summary>
		public void Connect(bool simulate)
		{
			AutoTunerSettings s = App.Settings;
			IsSimulated = simulate;
			try {
				if (simulate) {
					Axis0.ConnectWithCustomCommunicator(new SimulatedElmoDrive(180));
					Axis1.ConnectWithCustomCommunicator(new SimulatedElmoDrive(0));
				} else if (s.Mount.Value == MountInterface.LMount) {
					if (s.LMountConnectionMethod == "ethernet") {
						Axis0.ConnectTcp(s.LMountIPAddress, ElmoPort);
						Axis1.ConnectTcp(s.LMountIPAddress, ElmoPort + 1);
					} else if (s.LMountConnectionMethod == "serial") {
						Axis0.ConnectSerial(s.LMountSerialPort1);
						Axis1.ConnectSerial(s.LMountSerialPort2);
					} else {
						ElmoUsb.FindSerialPorts(out string port0, out string port1);
						Axis0.ConnectSerial(port0);
						Axis1.ConnectSerial(port1);
					}
				} else if (s.UseMaestro || s.UseTalsaRen) {
					throw new NotSupportedException("Reaching the drives through a " + (s.UseMaestro ? "Maestro" : "ECat") + " controller is not available in this build; use the direct UDP connection");
				} else {
					Axis0.ConnectUdp(s.UdpIpAddressAxis0, ElmoPort);
					Axis1.ConnectUdp(s.UdpIpAddressAxis1, ElmoPort);
					Axis0.SyncCommStream();
					Axis1.SyncCommStream();
				}

				for (int i = 0; i < 2; i++) {
					CountsPerRev[i] = Axis[i].GetInt("CA[18]");
				}
			} catch {
				Disconnect();
				throw;
			}
		}

		public void Disconnect()
		{
			Axis0.Disconnect();
			Axis1.Disconnect();
		}

		/// <summary>Reads motor state, position, position error and current of both axes into AxisStatus.</summary>
		public void GetStatus()
		{
			for (int i = 0; i < 2; i++) {
				ElmoCommSession elmo = Axis[i];
				elmo.ClearRequests();
				ElmoRequest mo = elmo.AddIntRequest("MO");
				ElmoRequest px = elmo.AddIntRequest("PX");
				ElmoRequest pe = elmo.AddIntRequest("PE");
				ElmoRequest iq = elmo.AddDoubleRequest("IQ");
				elmo.SendReceiveThrow();

				MountAxisStatus st = AxisStatus[i];
				st.IsMotorEnabled = mo.ResponseAsInt != 0;
				st.PosTicks = px.ResponseAsInt;
				st.Pos = TicksToAngle(i, st.PosTicks);
				st.PosErrorTicks = pe.ResponseAsInt;
				st.PosError = TicksToAngle(i, st.PosErrorTicks);
				st.CurrentAmps = iq.ResponseAsDouble;
			}
		}

		public Angle TicksToAngle(int axis, double ticks) => Angle.FromRevs(ticks / CountsPerRev[axis]);

		public int DegsToTicks(int axis, double degs) => (int)Math.Round(degs / 360 * CountsPerRev[axis]);
	}
}
