using System;

namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Thrown when the controller reports a nonzero EPL operation error code for an SDO transfer.
    /// </summary>
    public class SeldelioEplException : Exception
    {
        public int ErrorCode;

        public SeldelioEplException(string message, int errorCode) : base(message + " (EPL error code " + errorCode + ")")
        {
            ErrorCode = errorCode;
        }
    }
}
