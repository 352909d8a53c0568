namespace FENREFEN.Services
{
    using System;
    using System.Linq;
    using System.Threading.Tasks;
    using TalviRen.Hardware.Elmo;
    using TalviRen.Maths;

    /// <summary>
    /// Reads and stores axis parameters of an ELMO motion controller that not part the ECat cyclic data, such as emergency close behaviour.
    /// </summary>
    internal class TalsaRenAxisParameters
    {
        private TalsaRenAxisParameters() {}

        /// <summary>
        /// Reads dome shutter configuration and other infrequently changing axis parameters.
        /// </summary>
        public static async Task<TalsaRenAxisParameters> ReadAsync(TalsaRenControllerService service)
        {
            // When the controller is not connected, the caller gets default values rather than an
            // error.
            var parameters = new TalsaRenAxisParameters();
            if (!service.IsConnected)
            {
                return parameters;
            }

            if (service.Axis.DomeShutter.Exists)
            {
                // The command runs on the service's queue, so this task is the only way to learn
                // when the reads have finished.
                var tcs = new TaskCompletionSource<bool>();

                service.EnqueueCommand(() =>
                    {
                        try
                        {
                            var shutterEmergencyCloseId = service.ReadElmoInt(AxisRole.DomeShutter, "UI[3]");
                            var name = ElmoOnBoardPrograms.GetNameOfProgramID(shutterEmergencyCloseId);
                            // Installation is judged only by the exact program ID read from UI[3];
                            // any other value counts as not installed.
                            parameters.ShutterEmergencyCloseInstalled = shutterEmergencyCloseId == 99000003;
                            parameters.ShutterEmergencyCloseTimeoutMsec = service.ReadElmoInt(AxisRole.DomeShutter, "UI[4]");
                            // The flag is inverted on the controller: UI[7] equal to 0 means
                            // enabled, and any other value means disabled.
                            parameters.ShutterEmergencyCloseEnabled = service.ReadElmoInt(AxisRole.DomeShutter, "UI[7]") == 0;

                            // UI[11] holds the open position and UI[10] the closed one, both in
                            // motor counts that are converted to degrees here.
                            var openPosCounts = service.ReadElmoInt(AxisRole.DomeShutter, "UI[11]");
                            var closedPosCounts = service.ReadElmoInt(AxisRole.DomeShutter, "UI[10]");
                            parameters.ShutterClosedPositionDegs = service.Axis.DomeShutter.MotorCountsToAngle(closedPosCounts).Degs;
                            parameters.ShutterOpenPositionDegs = service.Axis.DomeShutter.MotorCountsToAngle(openPosCounts).Degs;
                        }
                        catch (Exception ex)
                        {
                            tcs.TrySetException(ex);
                        }
                        finally
                        {
                            // Completing in finally means the awaiting caller resumes even if a
                            // read throws; in that case the exception has already been passed on
                            // by the catch.
                            tcs.TrySetResult(true);
                        }
                    });

                await tcs.Task;
            }

            parameters.DomeToMountAzimuthOffsetDegs = service.DomeToMountAzimuthOffset.Degs;
            return parameters;
        }
        /// <summary>
        /// Writes parameters that are typically loaded from flash memory during boot.
        /// By writing them here in case they have been configured after boot, and
        /// then saving, we can ensure a future boot-up uses the same configuration.
        /// </summary>
        public void SaveParametersToFlash(TalsaRenControllerService service)
        {
            if (!service.IsConnected)
            {
                return;
            }

            // Two separate commands are queued and nothing is awaited, so the method returns
            // before either write or flash save has run.
            service.EnqueueCommand(() =>
                {
                    service.WriteElmoInt(AxisRole.DomeShutter, "UI[7]", ShutterEmergencyCloseEnabled ? 0 : 1);
                    service.WriteElmoInt(AxisRole.DomeShutter, "UI[4]", ShutterEmergencyCloseTimeoutMsec);

                    // Degrees are turned back into whole motor counts, so a value read and then
                    // written again may be rounded.
                    service.WriteElmoInt(AxisRole.DomeShutter, "UI[10]", service.Axis.DomeShutter.AngleToIntMotorCounts(Angle.FromDegs(ShutterClosedPositionDegs)));
                    service.WriteElmoInt(AxisRole.DomeShutter, "UI[11]", service.Axis.DomeShutter.AngleToIntMotorCounts(Angle.FromDegs(ShutterOpenPositionDegs)));
                    // Reads the positions back after writing so the service's own copy matches the
                    // controller before the flash save.
                    service.ReadDomeShutterOpenClosePosition();

                    service.SaveToFlash(AxisRole.DomeShutter);
                });

            service.EnqueueCommand(() =>
                {
                    service.SaveToFlash(AxisRole.DomeRotation);
                });
        }

        /// <summary>
        /// Enable/disable the emergency close function.
        /// Note changes to this value are not persisted to flash.
        /// </summary>
        public bool ShutterEmergencyCloseEnabled { get; set; }

        /// <summary>
        /// Timeout of the emergency close function.
        /// Note changes to this value are not persisted to flash.
        /// </summary>
        public int ShutterEmergencyCloseTimeoutMsec { get; set; }

        public double ShutterClosedPositionDegs { get; set; }

        public double ShutterOpenPositionDegs { get; set; }

        public double DomeToMountAzimuthOffsetDegs { get; set; }

        public bool ShutterEmergencyCloseInstalled { get; private set; }
    }
}
