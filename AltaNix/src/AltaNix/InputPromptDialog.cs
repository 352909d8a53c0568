namespace AltaNix
{
	/// <summary>
	/// TalviRen's prompt dialog, with a one-line way to ask for a single value.
	/// </summary>
	public class InputPromptDialog : TalviRen.Forms.InputPromptDialog
	{
		/// <summary>
		/// Asks for one value of type T (double, int or string), starting at initialValue.
		/// Returns defaultValue when the user cancels.
		/// </summary>
		public static T GetSingleInput<T>(string prompt, T initialValue, T defaultValue = default(T))
		{
			var values = GetMultipleInputs(new[] { prompt }, new object[] { initialValue });
			return values == null ? defaultValue : (T)values[0];
		}
	}
}
