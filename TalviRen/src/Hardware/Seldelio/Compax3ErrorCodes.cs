namespace TalviRen.Hardware.Seldelio
{
    /// <summary>
    /// Error codes that a Compax3 drive reports through the ACR (AcrParameter.Compax3ErrorCode).
    /// Only the codes this library names are listed; their values are placeholders, as the
    /// drive's own numbers are not known here. 0 means no error.
    /// </summary>
    public static class Compax3ErrorCodes
    {
        public const int FbiTimeout = 1;

        public static string GetDescription(int errorCode)
        {
            switch (errorCode)
            {
                case 0: return "No error";
                case FbiTimeout: return "Fbi timeout";
                default: return "Unknown error";
            }
        }
    }
}
