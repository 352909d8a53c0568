using System;

namespace TalviRen.Hardware.Amc
{
	/// <summary>
	/// Represents an AMC command, which has an index, offset, number of words, and type,
	/// used to get and set particular values on the AMC.
	/// 
	/// Use <see cref="AmcCommands"/>.
	/// </summary>
	public class AmcCommand
	{
		/// <summary>
		/// Instances are immutable; get shared ones from AmcCommands rather than building new ones.
		/// </summary>
		public readonly AmcCommandName Name;

		public readonly byte Index;
		public readonly byte Offset;
		public readonly byte NumWords;
		public readonly Type Type;

		public AmcCommand(AmcCommandName name, byte index, byte offset, byte numWords, Type type)
		{
			Name = name;
			Index = index;
			Offset = offset;
			NumWords = numWords;
			Type = type;
		}
	}
}
