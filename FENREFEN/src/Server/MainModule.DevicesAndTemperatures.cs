/*
 * Handles the HTTP requests for the mirror cover, M3 port selector, external devices,
 * temperatures, autofocus, the Elmo-driven M3, the WelteRia controllers and a simulated camera.
 * Most device handlers share one pattern. They ask App for an optional service through Exists(out
 * ...), return an ErrorResponse when it is absent, issue one command, and then return the result
 * of Status(parameters). Request values come from GetParam, and a null result is treated as a
 * missing parameter. Text replies are name=value lines, which the helpers at the end append to a
 * StatusBuilder passed by reference.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Text;
using Nancy;
using Nancy.Hosting.Self;
using FENREFEN.Mount;
using System.IO;
using FENREFEN.Server;
using TalviRen.VirtualCamera;
using TalviRen;
using TalviRen.Hardware.Elmo;
using ValleRa;
using FENREFEN.Services;
using MirrorCoverService = FENREFEN.Services.MirrorCoverService;
using PortSelectorService = FENREFEN.Services.PortSelectorService;
using TemperatureService = FENREFEN.Services.TemperatureService;

namespace FENREFEN.Server
{
    public partial class MainModule : NancyModule
    {
        #region Mirror Covers

        /// <summary>
        /// The Exists call both tests for the cover and hands out the instance. When no cover is
        /// configured, the request ends with an error and Status is never called.
        /// </summary>
        private dynamic MirrorCoverOpen(dynamic parameters)
        {
            if (!App.MirrorCover.Exists(out MirrorCoverService.MirrorCoverInterface cover))
                return ErrorResponse("Mirror cover does not exist");

            cover.Open();
            return Status(parameters);
        }

        private dynamic MirrorCoverClose(dynamic parameters)
        {
            if (!App.MirrorCover.Exists(out MirrorCoverService.MirrorCoverInterface cover))
                return ErrorResponse("Mirror cover does not exist");
            
            cover.Close();
            return Status(parameters);
        }

        private dynamic MirrorCoverStop(dynamic parameters)
        {
            if (!App.MirrorCover.Exists(out MirrorCoverService.MirrorCoverInterface cover))
                return ErrorResponse("Mirror cover does not exist");
            
            cover.Stop();
            return Status(parameters);
        }

        private dynamic MirrorCoverResetFaults(dynamic parameters)
        {
            if (!App.MirrorCover.Exists(out MirrorCoverService.MirrorCoverInterface cover))
                return ErrorResponse("Mirror cover does not exist");
            
            cover.ResetFaults();
            return Status(parameters);
        }

        #endregion //Mirror Covers

        #region M3

        private dynamic M3Connect(dynamic parameters)
        {
            if (!App.M3.Exists(out PortSelectorService.PortSelectorInterface m3))
                return ErrorResponse("M3 device does not exist");
            
            m3.Connect();
            return Status(parameters);
        }

        private dynamic M3Disconnect(dynamic parameters)
        {
            if (!App.M3.Exists(out PortSelectorService.PortSelectorInterface m3))
                return ErrorResponse("M3 device does not exist");
            
            m3.Disconnect();
            return Status(parameters);
        }
    
        /// <summary>
        /// The port is checked before the device lookup. A bad port therefore gets the parameter
        /// error even when no M3 device exists.
        /// </summary>
        private dynamic M3Goto(dynamic parameters)
        {
            string paramvalue = GetParam("port");
            if (paramvalue == null) return ErrorResponse("Missing required parameter 'port'");

            int val = 0;
            // Only the exact strings "1" and "2" are accepted, so " 1", "01" or "one" are
            // rejected. The initial 0 is never sent, because every other path returns.
            if (paramvalue == "1") val = 1;
            else if (paramvalue == "2") val = 2;
            else return ErrorResponse("Invalid value for 'port'. Must be 1 or 2"); ;
                
            if (!App.M3.Exists(out PortSelectorService.PortSelectorInterface m3))
                return ErrorResponse("M3 device does not exist");
            
            m3.GotoPort(val);
            return Status(parameters);
        }

        private dynamic M3Stop(dynamic parameters)
        {
            if (!App.M3.Exists(out PortSelectorService.PortSelectorInterface m3))
                return ErrorResponse("M3 device does not exist");
            
            m3.Stop();
            return Status(parameters);
        }

        #endregion //M3

        #region External Devices

        /// <summary>
        /// Both parameters are required. The name is passed on exactly as received.
        /// </summary>
        private dynamic ExternalDevicesUpdate(dynamic parameters)
        {
            string paramName = GetParam("name");
            if(paramName == null) return ErrorResponse("Missing required parameter 'name'");

            string paramIsReady = GetParam("is_ready_to_observe");
            if(paramIsReady == null) return ErrorResponse("Missing required parameter 'is_ready_to_observe'");

            // The comparison ignores case, so "TRUE" means ready. Any other value, such as "yes"
            // or "1", means not ready rather than causing an error.
            bool isReady = paramIsReady.ToLower() == "true";

            App.ExternalDevices.SetReadyToObserve(paramName, isReady);

            return Status(parameters);
        }
        #endregion

        #region Temperatures

        /// <summary>
        /// Answers with four text lines, mapping the M1, M2, M3 and ambient sensor roles to the
        /// keys primary, secondary, m3 and ambient.
        /// </summary>
        private dynamic TemperaturesWelvaria(dynamic parameters)
        {
            TempSensors data = new TempSensors();
            // The sensor list is collected once and passed by reference to every lookup, so all
            // four lines come from the same read.
            data.sensors = App.TemperatureInterfaces.GetAllValidTempSensors();

            StringBuilder sb = new StringBuilder();

            // Each value is formatted with the pattern 0.000, so a reading of 12.5 is sent as
            // 12.500.
            sb.AppendLine("temperature.primary=" + StringUtil.FormatDoubleStrict(GetSensorTempOrZero(TemperatureService.TempSensorRole.M1Mirror, ref data),"0.000"));
            sb.AppendLine("temperature.secondary=" + StringUtil.FormatDoubleStrict(GetSensorTempOrZero(TemperatureService.TempSensorRole.M2Mirror, ref data), "0.000"));
            sb.AppendLine("temperature.m3=" + StringUtil.FormatDoubleStrict(GetSensorTempOrZero(TemperatureService.TempSensorRole.M3Mirror, ref data), "0.000"));
            sb.AppendLine("temperature.ambient=" + StringUtil.FormatDoubleStrict(GetSensorTempOrZero(TemperatureService.TempSensorRole.Ambient, ref data), "0.000"));

            return Response.AsText(sb.ToString());
        }


        #endregion

        #region Autofocus Control

        /// <summary>
        /// The client id is optional and becomes an empty string when absent, which matches the
        /// default used by AutofocusLog.
        /// </summary>
        private dynamic AutofocusStart(dynamic parameters)
        {
            string paramClientId = GetParam("client_id");
            if (paramClientId == null)
            {
                paramClientId = "";
            }

            // The id is registered before autofocus is started.
            AutoFocusLogQueue.SetActiveFocusClientId(paramClientId);

            double usebright = 0;

            // The brightness argument is always 0 here.
            App.HttpServer.OnAutoFocusStartReceived(usebright);

            // Waits, with a limit of 2000, for the server to report autofocus as running before
            // building the status. The outcome of the wait is not checked, so Status is returned
            // either way.
            WaitForCondition(() => App.HttpServer.IsAutofocusRunning, 2000);

            return Status(parameters);
        }

        private dynamic AutofocusStop(dynamic parameters)
        {
            App.HttpServer.OnAutoFocusStopReceived();

            return Status(parameters);
        }

        /// <summary>
        /// Returns the queued log messages for one client id as plain text.
        /// </summary>
        private dynamic AutofocusLog(dynamic parameters)
        {
            string paramClientId = GetParam("client_id");
            if (paramClientId == null)
            {
                paramClientId = "";
            }

            string[] lines = AutoFocusLogQueue.GetLogMessages(paramClientId);

            StringWriter s = new StringWriter();
            // Every message is followed by "\n", so ["a", "b"] becomes "a\nb\n". An empty array
            // gives an empty body.
            foreach (string linestr in lines)
            {
                s.Write(linestr);
                s.Write("\n");
            }

            return Response.AsText(s.ToString());
        }


        #endregion

        #region CDK700-047 M3

        /// <summary>
        /// Validates the port the same way as M3Goto. It then queues a register write on the Elmo
        /// controller instead of calling an M3 device directly.
        /// </summary>
        private dynamic Cdk700_047_M3Goto(dynamic parameters)
        {
            string requestedport = GetParam("port");
            if (requestedport == null) return ErrorResponse("Missing required parameter 'port'");

            int port;
            if (requestedport == "1") port = 1;
            else if (requestedport == "2") port = 2;
            else return ErrorResponse("Invalid value for 'port'. Must be 1 or 2");
                
            if (!App.ElmoControllerService.Exists(out ElmoControllerService elmoController))
                return ErrorResponse("Elmo controller service not currently active");

            // The command runs later on the controller with both axis sessions, but only axis0 is
            // used. The reply is sent once the command is queued, not after it has run.
            elmoController.EnqueueCommand((ElmoCommSession axis0, ElmoCommSession axis1) => {
                axis0.SetValue("UI[2]", port);
            });

            return Status(parameters);
        }

        /// <summary>
        /// Stop writes 0 to the same UI[2] register that Cdk700_047_M3Goto sets to 1 or 2.
        /// </summary>
        private dynamic Cdk700_047_M3Stop(dynamic parameters)
        {
            if (!App.ElmoControllerService.Exists(out ElmoControllerService elmoController))
                return ErrorResponse("Elmo controller service not currently active");

            elmoController.EnqueueCommand((ElmoCommSession axis0, ElmoCommSession axis1) => {
                axis0.SetValue("UI[2]", 0);
            });

            return Status(parameters);
        }

        /// <summary>
        /// Reports the controller's current M3 port and status string as two name=value lines.
        /// </summary>
        private dynamic Cdk700_047_M3Status(dynamic parameters)
        {
            if (!App.ElmoControllerService.Exists(out ElmoControllerService elmoController))
                return ErrorResponse("Elmo controller service not currently active");

            System.Text.StringBuilder str = new StringBuilder();
            str.AppendLine("m3.port=" + elmoController.CurrentM3Port.ToString());
            str.AppendLine("m3.status=" + elmoController.M3StatusString);
            
            return Response.AsText(str.ToString());
        }

        #endregion
        
        #region WelteRia devices

        /// <summary>
        /// StandardOta and LargeOta are separate controller instances on App. Each has its own
        /// Connect and Disconnect handler, and each reports its own "not configured" error.
        /// </summary>
        private dynamic WelteRiaStandardOtaConnect(dynamic parameters)
        {
            if (!App.WelteRiaControllerService_StandardOta.Exists(out WelteRiaControllerService service))
                return ErrorResponse("WelteRia StandardOta controller not configured");
            
            service.Connect();
            return Status(parameters);
        }

        private dynamic WelteRiaStandardOtaDisconnect(dynamic parameters)
        {
        if (!App.WelteRiaControllerService_StandardOta.Exists(out WelteRiaControllerService service))
                return ErrorResponse("WelteRia StandardOta controller not configured");
            
            service.Disconnect();
            return Status(parameters);
        }

        private dynamic WelteRiaLargeOtaConnect(dynamic parameters)
        {
            if (!App.WelteRiaControllerService_LargeOta.Exists(out WelteRiaControllerService service))
                return ErrorResponse("WelteRia LargeOta controller not configured");
            
            service.Connect();
            return Status(parameters);
        }

        private dynamic WelteRiaLargeOtaDisconnect(dynamic parameters)
        {
            if (!App.WelteRiaControllerService_LargeOta.Exists(out WelteRiaControllerService service))
                return ErrorResponse("WelteRia LargeOta controller not configured");
            
            service.Disconnect();
            return Status(parameters);
        }

        #endregion

        #region Virtual Camera

        /// <summary>
        /// Renders a simulated 1024x1024 star field from the UCAC4 catalog at the mount's current
        /// J2000 position. It returns the image as a FITS file download.
        /// </summary>
        private dynamic VirtualCameraTakeImage(dynamic parameters)
        {
            // The catalog path is auto-detected only while it is empty. The result stays in the
            // static field for later requests.
            if (ValleRa.UCAC4.UCAC4Dir == "")
            {
                ValleRa.UCAC4.UCAC4Dir = PlateSolveCatalog.AutoDetectUcac4CatalogPath();
            }

            // The catalog is verified before any rendering, so a missing catalog gives an error
            // naming the path that was tried.
            if (!UCAC4.VerifyCatalog())
            {
                string strError = "Star catalog not found at " + UCAC4.UCAC4Dir;

                return ErrorResponse(strError);
            }


            const double PIXEL_SIZE_MICRONS = 13.0;
            const double FOCAL_LENGTH_MM = 2660.0;
            const double APERTURE_MM = 25;
            const double EXPOSURE_TIME_SEC = 2000;
            const double CAMERA_READ_NOISE_ELECTRONS_RMS = 20;

            double SEEING_ARCSECONDS = 4.0;
            // 4.0 times 13.0 gives 52 microns. The (x, y) lambda below returns this same value for
            // every position in the image.
            double rmsDiameterMicrons = SEEING_ARCSECONDS * PIXEL_SIZE_MICRONS;

            const int RET_WIDTH = 1024;
            const int RET_HEIGHT = 1024;

            // The pointing comes from the latest status snapshot, in radians.
            MountManagerStatus status = App.MountManager.GetLatestStatus();

            double ra = status.TeleRa2000.Rads;
            double dec = status.TeleDec2000.Rads;

            const double scale = 20.00;

            // A single pointing is passed as one-element arrays for ra, dec and a third value of
            // 0.
            ImageLib.ImageType image = TalviRen.VirtualCamera.MakeImage.MakeImageFromUCAC4(
                new[] { ra },
                new[] { dec },
                new[] { 0d },
                RET_WIDTH,
                RET_HEIGHT,
                PIXEL_SIZE_MICRONS,
                PIXEL_SIZE_MICRONS,
                FOCAL_LENGTH_MM,
                APERTURE_MM,
                EXPOSURE_TIME_SEC,
                CAMERA_READ_NOISE_ELECTRONS_RMS,
                (x, y) => rmsDiameterMicrons,
                scale,
                null,
                null
            );

            // The FITS data is written to memory, rewound and copied into a byte array. The
            // response delegate then writes those fixed bytes.
            Stream stream = new MemoryStream();
            ImageLib.WriteFITS(ref image, ref stream, false);
            stream.Position = 0;
            byte[] bytes = new byte[stream.Length];
            stream.Read(bytes, 0, bytes.Length);

            // The response is built by hand so it can carry the attachment header and the
            // image/fits content type, which lets clients save the body as image.fits.
            var response = new Response()
            {
                StatusCode = HttpStatusCode.OK
            };
            response.WithHeader("Content-Disposition", "attachment; filename=\"image.fits\"");
            response.Contents = output =>
            {
                output.Write(bytes, 0, bytes.Length);
            };
            response.ContentType = "image/fits";
            return response;
        }
        #endregion


        #region

        /// <summary>
        /// Appends "name=value" ending with a literal "\n" rather than AppendLine, so
        /// AddString("a", "1", ref b) adds exactly "a=1\n".
        /// </summary>
        private static void AddString(string name, string value, ref StatusBuilder a)
        {
            a.sb.Append(name + "=" + value + "\n");
        }

        /// <summary>
        /// Uses FormatDoubleStrict without a pattern, unlike the temperature lines that pass 0.000.
        /// </summary>
        private static void AddDouble(string name, double value, ref StatusBuilder a)
        {
            AddString(name, TalviRen.StringUtil.FormatDoubleStrict(value), ref a);
        }


        /// <summary>
        /// Writes the lowercase words true and false, the same words ExternalDevicesUpdate accepts
        /// as input.
        /// </summary>
        private static void AddBool(string name, bool value, ref StatusBuilder a)
        {
            if (value)
            {
                AddString(name, "true", ref a);
            }
            else
            {
                AddString(name, "false", ref a);
            }
        }
        #endregion
    } 
}
