namespace AltaNix
{
	/// <summary>
	/// The log window (TalviRen.Forms.NLogForm) as the programs name it; LogFolderPath is the
	/// folder its "Open log folder" link opens.
	/// </summary>
	public class NLogForm : TalviRen.Forms.NLogForm
	{
	}
}
