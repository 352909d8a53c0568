/*
 * Carries a failed WelteRiaCommandResult in ResultCode and puts its name in the exception message.
 */
using System;

namespace TalviRen.Hardware.Solvavo
{
    public class WelteRiaResponseException : Exception
    {
		public WelteRiaCommandResult ResultCode;

		public WelteRiaResponseException(WelteRiaCommandResult result) : base("Command failed with error code: " + result.ToString())
		{
			ResultCode = result;
		}
	}
}
