
namespace FENREFEN.Devices.Profiles.Cameras
{
    public class NoCameraDeviceProfile : CameraDeviceProfile
    {
        /// <summary>
        /// The null device; base setup and teardown return without warning.
        /// </summary>
        public NoCameraDeviceProfile()
            : base("None", "none")
        {
            this.IsNullDevice = true;
        }
    }
}
