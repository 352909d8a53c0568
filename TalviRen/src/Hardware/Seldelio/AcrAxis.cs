using NLog;
using TalviRen.Hardware.CymeRa;

namespace TalviRen.Hardware.Seldelio
{
	/// <summary>
	/// Represents axes in an Aries CR or GeminiCR mount.
	/// 
	/// Defined as static members to facilitate simple comparisons, since 
	/// there really are just these six.
	/// </summary>
	public class AcrAxis
	{
		/// <summary>
		/// These six shared instances are the only ones FromEplNumber returns, so axes can be
		/// compared by reference.
		/// </summary>
		public static AcrAxis Azimuth = new AcrAxis("Azimuth", 0);
		public static AcrAxis Altitude = new AcrAxis("Altitude", 1);
		public static AcrAxis Rotator1 = new AcrAxis("Rotator 1", 2);
		public static AcrAxis Rotator2 = new AcrAxis("Rotator 2", 3);
		public static AcrAxis Focuser1 = new AcrAxis("Focuser 1", 4);
		public static AcrAxis Focuser2 = new AcrAxis("Focuser 2", 5);

		public AcrAxis(string name, int eplNode)
		{
			Name = name;
			EplNode = eplNode;
		}

		public string Name { get; private set; }
		/// <summary>
		/// EPL node numbers run 0 to 5 and match the switch in FromEplNumber.
		/// </summary>
		public int EplNode { get; private set; }	// EPL moves by a specified node number, which is 0-based. (e.g. esx.node = 0 for azimuth)
		public int C3Node { get { return EplNode + 1; } } // C3 commands (e.g. "GF") use base 1, i.e. azimuth is 1, altitude is 2, etc. (technically, base 0 is the master axis)

		/// <summary>
		/// Returns axis corresponding to given EPL node. 
		/// </summary>
		/// <param name="eplNode">The epl node.</param>
		/// <returns>AcrAxis, or null if invalid EPL node specified</returns>
		public static AcrAxis FromEplNumber(int eplNode)
		{
			switch (eplNode)
			{
				case 0:     return Azimuth; 
				case 1:     return Altitude; 
				case 2:     return Rotator1; 
				case 3:     return Rotator2; 
				case 4:     return Focuser1; 
				case 5:     return Focuser2; 
				// Any node outside 0 to 5 yields null, so callers must check the result.
				default:    return null;
			}
		}

		public override string ToString()
		{
			return Name;
		}



	}
}
