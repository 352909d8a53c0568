using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace TalviRen.Joystick
{
	/// <summary>
	/// Joysticks through the Windows multimedia API (winmm.dll), found when the driver is created.
	/// Each has the axes the device reports, scaled to -1..1, plus two axes for a point-of-view hat
	/// (left/right, then up/down). Off Windows it finds no joystick.
	/// </summary>
	public class WinMMJoystickDriver : IJoystickDriver, IDisposable
	{
		/// <summary>
		/// Parallel lists: index i in each describes one device. Device IDs that fail joyGetDevCaps
		/// are skipped, so list index and device ID can differ.
		/// </summary>
		readonly List<JoystickDevice> _joysticks = new List<JoystickDevice>();
		readonly List<int> _ids = new List<int>();
		readonly List<JoyCaps> _caps = new List<JoyCaps>();

		public WinMMJoystickDriver()
		{
			if (!Platform.IsWindows)
				return;
			int numDevs = joyGetNumDevs();
			for (int id = 0; id < numDevs; id++)
			{
				var caps = new JoyCaps();
				if (joyGetDevCaps(id, ref caps, Marshal.SizeOf(caps)) != 0)
					continue;
				// The hat's two axes follow the device's own, e.g. 4 axes and a hat give 6, with
				// the hat at indexes 4 and 5.
				int numAxes = caps.NumAxes + ((caps.Caps & JOYCAPS_HASPOV) != 0 ? 2 : 0);
				_joysticks.Add(new JoystickDevice(caps.Name, numAxes, caps.NumButtons));
				_ids.Add(id);
				_caps.Add(caps);
			}
		}

		public IList<JoystickDevice> Joysticks { get { return _joysticks; } }

		public int DeviceCount { get { return _joysticks.Count; } }

		/// <summary>
		/// Reads every joystick's axes, hat and buttons; a joystick that cannot be read keeps its
		/// last values.
		/// </summary>
		public void Poll()
		{
			for (int i = 0; i < _joysticks.Count; i++)
			{
				var info = new JoyInfoEx { Size = Marshal.SizeOf(typeof(JoyInfoEx)), Flags = JOY_RETURNALL };
				if (joyGetPosEx(_ids[i], ref info) != 0)
					continue;
				JoystickDevice joystick = _joysticks[i];
				JoyCaps c = _caps[i];
				int[] pos = { info.X, info.Y, info.Z, info.R, info.U, info.V };
				int[] min = { c.XMin, c.YMin, c.ZMin, c.RMin, c.UMin, c.VMin };
				int[] max = { c.XMax, c.YMax, c.ZMax, c.RMax, c.UMax, c.VMax };
				for (int a = 0; a < c.NumAxes && a < pos.Length; a++)
					joystick.Axis[a] = max[a] == min[a] ? 0 : 2f * (pos[a] - min[a]) / (max[a] - min[a]) - 1;
				if ((c.Caps & JOYCAPS_HASPOV) != 0)
				{
					// 0xFFFF is centered; otherwise the value is hundredths of a degree clockwise
					// from forward. After rounding, 9000 gives 1 then 0, and 4500 gives 1 on both
					// hat axes.
					bool centered = info.Pov == 0xFFFF;
					double rads = info.Pov / 100.0 * Math.PI / 180;
					joystick.Axis[c.NumAxes] = centered ? 0 : (float)Math.Round(Math.Sin(rads));
					joystick.Axis[c.NumAxes + 1] = centered ? 0 : (float)Math.Round(Math.Cos(rads));
				}
				for (int b = 0; b < joystick.Button.Count; b++)
					joystick.Button[b] = (info.Buttons & (1 << b)) != 0;
			}
		}

		public void Dispose()
		{
			_joysticks.Clear();
		}

		const int JOYCAPS_HASPOV = 0x10;
		const int JOY_RETURNALL = 0xFF;

		[StructLayout(LayoutKind.Sequential, CharSet = CharSet.Unicode)]
		struct JoyCaps
		{
			public ushort Mid, Pid;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string Name;
			public int XMin, XMax, YMin, YMax, ZMin, ZMax, NumButtons, PeriodMin, PeriodMax;
			public int RMin, RMax, UMin, UMax, VMin, VMax, Caps, MaxAxes, NumAxes, MaxButtons;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 32)] public string RegKey;
			[MarshalAs(UnmanagedType.ByValTStr, SizeConst = 260)] public string OemVxD;
		}

		[StructLayout(LayoutKind.Sequential)]
		struct JoyInfoEx
		{
			public int Size, Flags, X, Y, Z, R, U, V, Buttons, ButtonNumber, Pov, Reserved1, Reserved2;
		}

		[DllImport("winmm.dll")]
		static extern int joyGetNumDevs();

		[DllImport("winmm.dll", CharSet = CharSet.Unicode)]
		static extern int joyGetDevCaps(int id, ref JoyCaps caps, int size);

		[DllImport("winmm.dll")]
		static extern int joyGetPosEx(int id, ref JoyInfoEx info);
	}
}
