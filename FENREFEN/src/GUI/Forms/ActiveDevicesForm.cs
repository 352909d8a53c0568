/*
 * Shows a plain-text status report of the app's active device profiles, device interfaces and
 * controller services. A 200 ms timer rebuilds the report from scratch on every tick. Each tick
 * reads the shared App state in a fixed order, appends one line per item to a StringBuilder and
 * replaces the text box contents in a single assignment. No state is kept between ticks, so the
 * report always reflects the current App values.
 */
using FENREFEN.Devices;
using FENREFEN.Services;
using FENREFEN.Services.PortSelectorService;
using AltaNix;
using System;
using System.Text;
using System.Windows.Forms;

namespace FENREFEN.GUI.Forms
{
    public partial class ActiveDevicesForm : SingleInstanceForm
    {
        public ActiveDevicesForm()
        {
            InitializeComponent();
            AltaNix.WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Builds three sections (profiles, interfaces, controllers) separated by blank lines. The
        /// text is assigned once at the end, so the box never shows a half-built report.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            var stringBuilder = new StringBuilder();

            stringBuilder.AppendLine("Device profiles:");

            stringBuilder.AppendLine("  Telescope: " + App.ActiveDeviceProfiles.Telescope.Name);
            stringBuilder.AppendLine("  Mount: " + App.ActiveDeviceProfiles.Mount.Name);
            stringBuilder.AppendLine("  Focuser1: " + App.ActiveDeviceProfiles.Focuser1.Name);
            stringBuilder.AppendLine("  Focuser2: " + App.ActiveDeviceProfiles.Focuser2.Name);
            stringBuilder.AppendLine("  Rotator1: " + App.ActiveDeviceProfiles.Rotator1.Name);
            stringBuilder.AppendLine("  Rotator2: " + App.ActiveDeviceProfiles.Rotator2.Name);
            stringBuilder.AppendLine("  OTA Accessory: " + App.ActiveDeviceProfiles.OtaAccessory.Name);

            stringBuilder.AppendLine("  Shared Controllers:");
            // Prints each shared controller on its own line, one level deeper than the profile
            // lines. An empty collection leaves only the heading.
            foreach (var device in App.ActiveDeviceProfiles.GetSharedControllers())
            {
                stringBuilder.AppendLine("    " + device.Name);
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Interfaces");

            stringBuilder.AppendLine($"  Mount: {App.MountManager}");

            // The bool results are not checked. Each line below prints whatever Exists left in the
            // out variable, and a null value interpolates as empty text, giving for example "
            // Focuser2: ". Indices 0 and 1 feed the lines labelled 1 and 2.
            App.Focuser.Exists(0, out var focuser1);
            App.Focuser.Exists(1, out var focuser2);
            App.Rotator.Exists(0, out var rotator1);
            App.Rotator.Exists(1, out var rotator2);

            stringBuilder.AppendLine($"  Focuser1: {focuser1}");
            stringBuilder.AppendLine($"  Rotator1: {rotator1}");
            stringBuilder.AppendLine($"  Focuser2: {focuser2}");
            stringBuilder.AppendLine($"  Rotator2: {rotator2}");

            // Unlike the focuser and rotator lines, M3 checks the result and prints "none" when it
            // is absent.
            if (App.M3.Exists(out var m3Config))
            {
                stringBuilder.AppendLine($"  M3: {m3Config}");
            }
            else
            {
                stringBuilder.AppendLine("  M3: none");
            }

            foreach (var temp in App.TemperatureInterfaces.GetAll())
            {
                stringBuilder.AppendLine($"  Temp: {temp}");
            }

            stringBuilder.AppendLine();
            stringBuilder.AppendLine("Controllers");

            // Counts how many of the seven controller services were printed. Its only use is to
            // add the "(none)" line when the count stays at 0.
            var foundController = 0;

            if (App.AcrControllerService.Exists(out var acrControllerService))
            {
                stringBuilder.AppendLine($"  ACR: {acrControllerService}");
                foundController++;
            }

            if (App.ElmoControllerService.Exists(out var elmoControllerService))
            {
                stringBuilder.AppendLine($"  Elmo: {elmoControllerService}");
                foundController++;
            }

            if (App.WelteRiaControllerService_StandardOta.Exists(out var welteRiaControllerService_StandardOta))
            {
                stringBuilder.AppendLine($"  WelteRia StandardOTA: {welteRiaControllerService_StandardOta}");
                foundController++;
            }

            if (App.WelteRiaControllerService_LargeOta.Exists(out var welteRiaControllerService_LargeOta))
            {
                stringBuilder.AppendLine($"  WelteRia LargeOTA: {welteRiaControllerService_LargeOta}");
                foundController++;
            }

            if (App.WelteRiaControllerService_Base.Exists(out var welteRiaControllerService_Base))
            {
                stringBuilder.AppendLine($"  WelteRia Base: {welteRiaControllerService_Base}");
                foundController++;
            }

            if (App.MaestroControllerService.Exists(out var maestroControllerService))
            {
                stringBuilder.AppendLine($"  Maestro: {maestroControllerService}");
                foundController++;
            }

            if (App.SolvavoControllerService.Exists(out var solvavoControllerService))
            {
                stringBuilder.AppendLine($"  SOLVAVO: {solvavoControllerService}");
                foundController++;
            }

            if (foundController == 0)
            {
                stringBuilder.AppendLine($"  (none)");
            }

            // Assigning Text replaces the whole box on each tick, so anything typed into it is
            // overwritten within 200 ms.
            textBoxDevices.Text = stringBuilder.ToString();
        }
    }
}
