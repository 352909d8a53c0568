using System;
using System.Runtime.InteropServices;
using TalviRen.Drivers.Camera;
using Xunit;

namespace Tests.TalviRen
{
    public class CameraTests
    {
        /// <summary>
        /// The camera API as a selection reaches it: "none" gives the null driver (idle, no image, no
        /// commands); a COM driver fails to connect off Windows; exposure parameters clamp to the CCD.
        /// </summary>
        [Fact]
        public void NullDriverIdlesAndComDriverNeedsWindows()
        {
            CameraDriver none = CameraDriverDescriptor.GetByID("none").CreateDriverFunc();
            Assert.IsType<NullCameraDriver>(none);
            Assert.Equal(ExposureState.Idle, none.ExposureState);
            Assert.Null(none.DownloadImageYX());
            Assert.Throws<Exception>(() => none.Connect());
            Assert.Throws<COMException>(() => CameraDriverDescriptor.GetByID("maxim").CreateDriverFunc().Connect());

            var p = new ExposureParameters(100, 80) { Binning = 2, SubframeLeftBinned = 45, SubframeWidthBinned = 20 };
            p.ClampSubframe();
            Assert.Equal(50, p.SubframeLeftBinned + p.SubframeWidthBinned);
        }
    }
}
