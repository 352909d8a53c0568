namespace TalviRen.ComWrappers.ASCOM
{
	/// <summary>
	/// The members of an ASCOM weather driver (IObservingConditions) that the dew-heater manager
	/// reads. The driver's ProgID is chosen by the user, so AscomObservingConditions.Create takes it.
	/// </summary>
	public interface IAscomObservingConditions
	{
		bool Connected { get; set; }
		double Temperature { get; }
		double Humidity { get; }
	}

	public static class AscomObservingConditions
	{
		public static IAscomObservingConditions Create(string progId)
		{
			return SafeComWrapper.ComClass<IAscomObservingConditions>.Create(progId);
		}
	}
}
