using System.Linq;

namespace TalviRen.Hardware.Elmo
{
	/// <summary>
	/// Names of the drive parameters that a parameter backup reads into a GPRM file: the loop gains
	/// and feed-forwards and every filter slot's KV entries (what ElmoTuningParameters reads back from
	/// a GPRM file), the CA entries GprmFile treats specially, and the user integers of the on-board
	/// programs. Made from this library's own uses; the drive's full parameter table is not known here.
	/// </summary>
	public static class ElmoParameterList
	{
		public static readonly string[] Twitter_01_01_15_Params = new[] { "KP[2]", "KI[2]", "KP[3]", "FF[1]", "FF[2]", "CA[18]", "CA[41]", "CA[42]", "CA[43]", "CA[44]" }
			.Concat(Enumerable.Range(1, ElmoFilterSlot.AllFilterSlots.Length * ElmoFilterSlot.NumKVIndexesPerFilterSlot).Select(i => $"KV[{i}]"))
			.Concat(Enumerable.Range(1, 11).Select(i => $"UI[{i}]")).ToArray();
	}
}
