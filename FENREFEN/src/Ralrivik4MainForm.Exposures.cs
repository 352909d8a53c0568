/*
 * Runs camera exposures as a coroutine driven by a YieldScript. The nested loop object holds the
 * form and the camera. On the form's first run it creates exposure parameters and caches them
 * there. Each pass starts an exposure with the form's current length, polls the camera state until
 * an image is ready, downloads it and passes it to App.CameraImageReceived. It repeats only while
 * the continuous-exposures menu item is checked.
 */
using System.Collections;
using System.Windows.Forms;
using TalviRen.Drivers.Camera;
using TalviRen.Scripting;

namespace FENREFEN
{
    public partial class Ralrivik4MainForm : Form
    {
        private sealed class CameraExposureLoop
        {
            public Ralrivik4MainForm form;
            public CameraDriver camera;

            internal IEnumerator RunExposures(YieldScript ctx)
            {
                ExposureParameters parameters;
                // The parameters are built once and stored on the form, so later runs reuse them
                // instead of building new ones.
                if (!form._exposureParameters.HasValue)
                    form._exposureParameters = camera.CreateExposureParameters(form.numericCameraExposureLengthSec.DoubleValue, -1, -1, -1, -1, -1, true);

                while (true)
                {
                    parameters = form._exposureParameters.Value;
                    // The length is read again on every pass, so a change in the numeric control
                    // applies from the next exposure.
                    parameters.ExposureLengthSeconds = form.numericCameraExposureLengthSec.DoubleValue;
                    camera.BeginExposure(parameters);
                    yield return 0;

                    while (true)
                    {
                        ExposureState exposureState = camera.ExposureState;
                        if (exposureState == ExposureState.ReadyForDownload)
                        {
                            int[,] image = camera.DownloadImageYX();
                            App.CameraImageReceived?.Invoke(image);
                            break;
                        }
                        else
                        {
                            ctx.Delay(500);
                            // The yield hands control back to the script runner after the delay is
                            // requested. The camera state is then read again on resumption.
                            yield return 0;
                        }
                    }

                    // This is checked only after an image has been downloaded, so unchecking the
                    // item ends the loop after the exposure in progress.
                    if (!form.continuousExposuresToolStripMenuItem.Checked) yield break;
                }
            }
        }
    }
}
