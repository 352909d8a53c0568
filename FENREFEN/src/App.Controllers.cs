/*
 * Adds to App one static slot per motion-controller service, so the rest of the program reaches
 * each controller through a fixed field rather than through the profile that holds it. Every slot
 * starts as an empty VolatileProperty when App is first used. App.SetupSelectedDevices decides
 * which profiles run their setup, and so which slots get filled.
 */
using TalviRen;
using FENREFEN.Services;

namespace FENREFEN
{
    /// <summary>
    /// The shared motion-controller services; each is set by its controller device profile.
    /// </summary>
    internal static partial class App
    {
        public static VolatileProperty<AcrControllerService> AcrControllerService = new VolatileProperty<AcrControllerService>();
        public static VolatileProperty<MaestroControllerService> MaestroControllerService = new VolatileProperty<MaestroControllerService>();
        public static VolatileProperty<TalsaRenControllerService> TalsaRenControllerService = new VolatileProperty<TalsaRenControllerService>();
        public static VolatileProperty<ElmoControllerService> ElmoControllerService = new VolatileProperty<ElmoControllerService>();
        /// <summary>
        /// These four slots share one service type and differ only by the role in their field name,
        /// so a caller chooses among them by field name alone.
        /// </summary>
        public static VolatileProperty<WelteRiaControllerService> WelteRiaControllerService_StandardOta = new VolatileProperty<WelteRiaControllerService>();
        public static VolatileProperty<WelteRiaControllerService> WelteRiaControllerService_LargeOta = new VolatileProperty<WelteRiaControllerService>();
        public static VolatileProperty<WelteRiaControllerService> WelteRiaControllerService_Base = new VolatileProperty<WelteRiaControllerService>();
        public static VolatileProperty<WelteRiaControllerService> WelteRiaControllerService_StandaloneMirrorCover = new VolatileProperty<WelteRiaControllerService>();
        /// <summary>
        /// These two slots have the same type; the second one differs only by its trailing 2.
        /// </summary>
        public static VolatileProperty<SolvavoControllerService> SolvavoControllerService = new VolatileProperty<SolvavoControllerService>();
        public static VolatileProperty<SolvavoControllerService> SolvavoControllerService2 = new VolatileProperty<SolvavoControllerService>();
        public static VolatileProperty<DeltaTControllerService> DeltaTControllerService = new VolatileProperty<DeltaTControllerService>();
    }
}
