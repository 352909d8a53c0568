/*
 * Base for dome profiles, whose empty setup and teardown overrides replace the base warnings, plus
 * the null dome choice. HandleAutoConnect lets subclasses queue a startup task that connects the
 * app's dome manager.
 */
using NLog;

namespace FENREFEN.Devices.Profiles.Dome
{
    public abstract class DomeDeviceProfile : DeviceProfile
    {
        private Logger _log = LogManager.GetCurrentClassLogger();

        public DomeDeviceProfile(string name, string configID) : base(name, configID)
        {
        }

        public override void SetupDevice()
        {
        }

        public override void TeardownDevice()
        {
        }

        protected void HandleAutoConnect(bool isAutoConnectEnabled)
        {
            if (isAutoConnectEnabled)
            {
                // App.DomeManager is read when the task runs, not when it is queued, so it
                // connects whichever manager is current at startup.
                App.StartupTasks.Add(delegate
                {
                    _log.Info("Auto-connecting to dome");
                    App.DomeManager.Connect();
                });
            }
        }
    }
    class NoDomeDeviceProfile : DomeDeviceProfile
    {
        public NoDomeDeviceProfile()
            : base("None", "none")
        {
            this.IsNullDevice = true;
        }
    }
}
