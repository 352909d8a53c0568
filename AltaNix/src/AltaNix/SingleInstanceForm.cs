namespace AltaNix
{
	/// <summary>
	/// A window that is made once and shown again and again: when the user closes it, it is only
	/// hidden, and Show brings it back to the front (restored if minimised). The behaviour is
	/// TalviRen's; the programs' forms name it from AltaNix.
	/// </summary>
	public class SingleInstanceForm : TalviRen.Forms.SingleInstanceForm
	{
	}
}
