using System.Collections.Generic;

namespace TalviRen.Scripting
{
	/// <summary>The steps of a script with their states, for a progress display.</summary>
	public class ProgressReport
	{
		public class Item
		{
			public string Name { get; set; }
			public ProgressReportItemState State { get; set; }
			public string DetailText { get; set; } = "";
		}

		public List<Item> Items { get; } = new List<Item>();
	}
}
