/*
 * Three levels with implicit ordinals: Error is 0, Warning is 1 and Info is 2.
 */
namespace TalviRen
{
	public enum NotificationLevel
	{
		Error,
        Warning,
        Info
	}
}
