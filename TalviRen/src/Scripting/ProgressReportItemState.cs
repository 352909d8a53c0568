namespace TalviRen.Scripting {
	/// <summary> 
	/// State of a single step in a script
	/// </summary>
	public enum ProgressReportItemState {
		/// <summary>
		/// Pending is the first member, so it is this enum's default value.
		/// </summary>
		Pending,
		Active,
		Succeeded,
		Failed,
		Running = Active,
		Finished = Succeeded
	}
}
