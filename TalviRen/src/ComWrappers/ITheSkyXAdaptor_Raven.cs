using TalviRen.SafeComWrapper;

namespace TalviRen.ComWrappers
{
    /// <summary>
    /// This is the official interface to TheSky API, the primary interface to the objects driving the device hardware.
    /// Ala the base interface class for TheSkyXAdaptor.Raven
    /// </summary>
    //Version X:
    [ComProgId("TheSkyXAdaptor.Raven")]
    public interface ITheSkyXAdaptor_Raven
    {
        /// <summary>
        /// Same dome slew request, made through the version X adaptor class.
        /// </summary>
        void SlewDomeToTelescope();
    }
}
