using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers
{
    /// <summary>
    /// The primary interface to TheSky X that has the functions for calling the device drivers.
    /// Ala the base implementing class for TheSky6.Raven
    /// </summary>
    //Version 6:
    [ComProgId("TheSky6.Raven")]
    public interface ITheSky6_Raven
    {
        /// <summary>
        /// Asks the version 6 planetarium to align the dome opening with the current telescope
        /// position.
        /// </summary>
        void SlewDomeToTelescope();
    }
}
