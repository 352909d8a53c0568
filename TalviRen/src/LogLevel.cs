/*
 * Levels a LogEntry can carry; by declaration order, Debug is 0 and Exception is 4.
 */
namespace TalviRen
{
	public enum LogLevel
	{
		Debug, Info, Warning, Error, Exception
	}
}
