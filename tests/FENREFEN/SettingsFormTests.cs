/*
 * Drives the settings window by opening it through SettingsForm.ShowSettingsDialog or through the
 * main window's own buttons, acting on its controls once it appears, and then checking the saved
 * file, settings reloaded from disk and the program's active devices. The window is modal, so
 * WithDialog and the last test act on it from an Application.Idle handler inside its own message
 * loop. An exception there is kept, the window is closed so the dialog call returns, and the
 * exception is rethrown afterwards. The tests share the program started for the collection and
 * change its device choice and saved settings.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FENREFEN;
using FENREFEN.GUI.Settings;
using FENREFEN.Settings.Devices.Mounts;
using Xunit;

namespace Tests.FENREFEN
{
    /// <summary>
    /// The settings window (needs DISPLAY), opened as its callers open it and driven through its
    /// own controls, on the program started by FenrefenStartup.
    /// </summary>
    [Collection("FENREFEN start")]
    public class SettingsFormTests
    {
        /// <summary>Opens the modal window at a page and runs act on it once it is shown.</summary>
        private static void WithDialog(SettingsPageId page, Action<SettingsForm> act)
        {
            Exception error = null;
            EventHandler idle = null;
            idle = (sender, e) =>
            {
                var form = Application.OpenForms.OfType<SettingsForm>().FirstOrDefault(f => f.Visible);
                if (form == null) return;
                Application.Idle -= idle;
                // A failed assertion inside act would leave the modal window open and the test
                // blocked, so the window is closed and the error kept for rethrowing.
                try { act(form); }
                catch (Exception ex) { error = ex; form.Close(); }
            };
            Application.Idle += idle;
            // Blocks until the window is closed by act or by the catch above.
            SettingsForm.ShowSettingsDialog(null, page);
            if (error != null) throw new Exception("In the settings window", error);
        }

        /// <summary>
        /// Searches all nested controls by Name; First throws when no control of that type has the
        /// name.
        /// </summary>
        private static T Find<T>(Control root, string name) where T : Control => root.Controls.Find(name, true).OfType<T>().First();

        /// <summary>
        /// PerformClick raises Click only when the button is visible and enabled.
        /// </summary>
        private static void Click(Control form, string button) => Find<Button>(form, button).PerformClick();

        private static string MountFile => Path.Combine(global::TalviRen.Paths.Fenrefen.Settings, "FENREFEN.cfg");

        [Fact]
        public void ChoosingTheSimulatedMountAndOkSavesAndSetsItUp()
        {
            // The device is set to none first, so choosing the simulated mount below is a real
            // change to save and set up.
            App.Settings.Device_Mount = "none";
            App.SetupSelectedDevices();
            WithDialog(SettingsPageId.SystemOverview, form =>
            {
                Find<ComboBox>(form, "comboBoxMount").SelectedItem = App.DeviceProfiles.SimulatedMount;
                Click(form, "buttonOK");
            });
            // The pattern allows any whitespace between the key and the equals sign.
            Assert.Matches(@"Devices\.Mount\s*= Simulator\.Mount", File.ReadAllText(MountFile));
            Assert.Same(App.DeviceProfiles.SimulatedMount, App.ActiveDeviceProfiles.Mount);
            Assert.True(App.SimulatedMountService.Exists());
        }

        [Fact]
        public void ChangedSimulatorSettingIsSavedAndReadBack()
        {
            WithDialog(SettingsPageId.Mount, form =>
            {
                Find<NumericUpDown>(form, "numericVelDegsPerSec").Value = 7.25m;
                Click(form, "buttonOK");
            });
            // A fresh settings object loaded from disk, so the value checked is the saved one and
            // not the in-memory copy.
            var reread = new SimulatorMountSettings();
            reread.Load();
            Assert.Equal(7.25, reread.MaxVelDegsPerSec.Value);
        }

        [Fact]
        public void CancelChangesNothing()
        {
            var settings = App.DeviceProfiles.SimulatedMount.Settings;
            // The in-memory value and the saved file text are captured so both can be compared
            // after Cancel.
            double velocity = settings.MaxVelDegsPerSec.Value;
            string mountFile = File.ReadAllText(MountFile);
            WithDialog(SettingsPageId.Mount, form =>
            {
                Find<NumericUpDown>(form, "numericVelDegsPerSec").Value = 3.5m;
                Find<ComboBox>(form, "comboBoxDevice").SelectedItem = App.DeviceProfiles.NoMount;
                Click(form, "buttonCancel");
            });
            Assert.Equal(velocity, settings.MaxVelDegsPerSec.Value);
            Assert.Equal(mountFile, File.ReadAllText(MountFile));
            Assert.Same(App.DeviceProfiles.SimulatedMount, App.ActiveDeviceProfiles.Mount);
        }

        [Fact]
        public void RestoreDefaultsThenOkSavesTheDefaults()
        {
            WithDialog(SettingsPageId.Mount, form =>
            {
                Find<NumericUpDown>(form, "numericVelDegsPerSec").Value = 9m;
                var link = Find<LinkLabel>(form, "linkLabelRestoreDefaults2");
                // OnLinkClicked is protected, so it is invoked through reflection with the link's
                // first entry to act as a click on the link.
                typeof(LinkLabel).GetMethod("OnLinkClicked", BindingFlags.Instance | BindingFlags.NonPublic)
                    .Invoke(link, new object[] { new LinkLabelLinkClickedEventArgs(link.Links[0]) });
                // Restoring defaults sets the velocity back to 20 before OK saves it.
                Assert.Equal(20m, Find<NumericUpDown>(form, "numericVelDegsPerSec").Value);
                Click(form, "buttonOK");
            });
            var reread = new SimulatorMountSettings();
            reread.Load();
            Assert.Equal(20.0, reread.MaxVelDegsPerSec.Value);
        }

        [Fact]
        public void WelteRiaFocuserPanelSavesWhenItsStoredControllerIsNotListed()
        {
            var settings = global::FENREFEN.Settings.Devices.WelteRiaFocuserSettings.Series5Focuser("9");
            // A controller ID that the panel's list does not offer; GuiToSettings must still keep
            // it and mark the group as modified.
            settings.ControllerID.Value = "WelteRia.MirrorCover.Controller";
            using (var panel = new global::FENREFEN.GUI.Settings.Panels.WelteRiaFocuserSettingsPanel())
            {
                panel.BindSettings(settings);
                var modified = new HashSet<global::TalviRen.Config.SettingsGroup>();
                panel.GuiToSettings(modified);
                Assert.Contains(settings, modified);
                Assert.Equal("WelteRia.MirrorCover.Controller", settings.ControllerID.Value);
            }
        }

        [Fact]
        public void EachCallerOpensThePageItAsksFor()
        {
            var main = Application.OpenForms.OfType<Ralrivik4MainForm>().Single();
            // OnClick is invoked directly rather than PerformClick, which ignores buttons that are
            // not visible, as on tabs taken out of the window; a button is matched by its text or
            // its name.
            Func<Control, string, Action> button = (root, text) => () => typeof(Control).GetMethod("OnClick", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(FormsTests.Descendants(root).OfType<Button>().First(b => b.Text == text || b.Name == text), new object[] { EventArgs.Empty });
            // Tabs of devices not set up are taken out of the window, so their controls are reached through its fields.
            Func<string, Control> tab = name => (Control)typeof(Ralrivik4MainForm).GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).GetValue(main);
            // The connect panel is not part of the main window, so it is hosted in a throwaway
            // form for its setup button.
            var connectPanel = new global::FENREFEN.GUI.Controls.ucTempControllerConnectPanel();
            using (var panelForm = new Form { Controls = { connectPanel } })
            {
                var pages = new List<string>();
                // Stays hooked for all six opens: each time a settings window is visible it
                // records the selected page and cancels, so the next open can proceed.
                EventHandler idle = (sender, e) =>
                {
                    var open = Application.OpenForms.OfType<SettingsForm>().FirstOrDefault(f => f.Visible);
                    if (open == null) return;
                    pages.Add((string)Find<ListBox>(open, "listBoxPages").SelectedItem);
                    Click(open, "buttonCancel");
                };
                Application.Idle += idle;
                try
                {
                    foreach (var open in new Action[]
                    {
                        button(main, "Mount setup..."), button(main, "Select devices..."), button(tab("tabPageCamera"), "Setup..."),
                        button(tab("ucMirrorCoverControl1"), "buttonSettings"), button(tab("ucTempControl1"), "buttonRegulatorSettings"), button(connectPanel, "buttonSetup"),
                    })
                        open();
                }
                finally
                {
                    // Unhooked in finally so a failing open does not leave the handler cancelling
                    // later windows.
                    Application.Idle -= idle;
                }
                // The expected pages follow the order of the opens above, one per button.
                Assert.Equal(new[] { "Mount", "System overview", "Camera", "Mirror cover", "Temperature manager", "System overview" }, pages);
            }
        }
    }
}
