/*
 * Fills the driver slot when no camera is chosen. It always reports Idle, ignores state writes,
 * returns null from DownloadImageYX and does nothing on Dispose, but throws when asked to connect,
 * disconnect, expose or abort.
 */
using System;

namespace TalviRen.Drivers.Camera
{
    public class NullCameraDriver : CameraDriver
    {
        public override ExposureState ExposureState
        {
            get
            {
                return ExposureState.Idle;
            }
            // Writes are ignored so the state can never leave Idle.
            protected set
            {
            }
        }

        public override void AbortExposure()
        {
            throw new Exception("No camera selected");
        }

        public override void BeginExposure(ExposureParameters parameters)
        {
            throw new Exception("No camera selected");
        }

        public override void Connect()
        {
            throw new Exception("No camera selected");
        }

        public override void Disconnect()
        {
            throw new Exception("No camera selected");
        }

        public override void Dispose()
        {
        }

        public override int[,] DownloadImageYX()
        {
            // Callers get null instead of an exception, as MaximCameraDriver also returns when a
            // download is abandoned.
            return null;
        }
    }
}
