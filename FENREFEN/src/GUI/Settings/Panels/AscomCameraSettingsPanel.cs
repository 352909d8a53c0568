using FENREFEN.Settings.Devices.Cameras;
using TalviRen;
using TalviRen.ComboBoxItems;
using TalviRen.Config;
using TalviRen.ComWrappers.ASCOM;
using AltaNix;
using AltaNix.Forms;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Drawing;

namespace FENREFEN.GUI.Settings.Panels
{
    public partial class AscomCameraSettingsPanel : UserControl, ISettingsGui
    {
        private AscomCameraSettings _boundSettings = null;
        private SettingsBinder _binder = null;


        public AscomCameraSettingsPanel()
        {
            InitializeComponent();

            // Sort the controls on this panel into the correct tab order.
            AutoTabOrder.Apply(this);
        }

        /// <summary>
        /// Every call rescans the installed drivers and replaces the binder, so the list reflects
        /// drivers installed since the panel was created.
        /// </summary>
        public void BindSettings(AscomCameraSettings settings)
        {
            _boundSettings = settings;
            UpdateDriverList(settings);
            // UpdateDriverList creates _binder, so it must run before SettingsToGui; calling
            // SettingsToGui first would hit a null binder.
            _binder.SettingsToGui();
        }

        private void UpdateDriverList(AscomCameraSettings settings)
        {
            // Get initial set of ASCOM cameras with static driver enumeration
            List<AscomDriverDescriptor> AscomCameraDrivers = AscomDriverEnumerator.GetDrivers("Camera");

            // Add all values in advance to the settings binder
            ComboBoxItem<string>[] allDriverComboBoxItems = AscomCameraDrivers
                .Select(driver => new ComboBoxItem<string>(driver.Name, driver.ProgID))
                .ToArray();

            // Create the list
            comboBoxDrivers.Items.Clear();

            // Add all detected cameras
            foreach (AscomDriverDescriptor ascomCameraDriver in AscomCameraDrivers)
            {
                // The Value of the ComboBoxItem is the progID, the Text is the ASCOM driver name
                ComboBoxItem<string> cameraDriverItem = new ComboBoxItem<string>(ascomCameraDriver.Name, ascomCameraDriver.ProgID);
                comboBoxDrivers.Items.Add(cameraDriverItem);
            }

            // Build the mapping dictionary.
            // Pass the settings object and the GUI controls.
            _binder = new SettingsBinder();

            // Create the settings/GUI binding for the driver control, reporting the list of valid values to handle various corner cases.
            // This one is a bit irregular so handle it specially rather than as part of the general slug system.
            _binder.Bind(settings.DriverID, comboBoxDrivers, allDriverComboBoxItems);
        }

        /// <summary>
        /// Select relevant driver if present in list
        /// </summary>
        /// <param name="progID">ProgID of the driver to select</param>
        private void SelectDriverItem(string progID)
        {
            // If no item matches progID, the current selection is left as it is.
            foreach (object item in comboBoxDrivers.Items)
            {
                if (item is ComboBoxItem<string> driverItem)
                {
                    if (driverItem.Value == progID)
                    {
                        comboBoxDrivers.SelectedItem = driverItem;
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Returns "" when nothing is selected, so the chooser gets a string rather than null.
        /// </summary>
        string GetSelectedProgID()
        {
            if (comboBoxDrivers.SelectedItem is ComboBoxItem<string> selectedDriverItem)
            {
                return selectedDriverItem.Value;
            }
            return "";
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            // Requires BindSettings to have run first, since _binder is only created there.
            _binder.GuiToSettings();
            modifiedSettings.Add(_boundSettings);
        }

        private void buttonSettings_Click(object sender, EventArgs e)
        {
            if (!(comboBoxDrivers.SelectedItem is ComboBoxItem<string> driverItem))
            {
                ThemedMessageBox.Show("Please select a driver", "");
                return;
            }

            string driverProgID = driverItem.Value;
            IAscomCamera ascomCam = null;
            try
            {
                ascomCam = AscomCamera.Create(driverProgID);
                ascomCam.SetupDialog();
            }
            catch (Exception ex)
            {
                ThemedMessageBox.ShowError(ex.Message, "Error configuring camera");
            }
            finally
            {
                // ascomCam stays null when Create throws, so the null check skips disposal in that
                // case.
                try
                {
                    // Disposal errors are swallowed so that a failing driver cannot raise a second
                    // error after the setup dialog or the error message.
                    ascomCam?.Dispose();
                }
                catch { }
            }
        }

        private void comboBoxDrivers_SelectedIndexChanged(object sender, EventArgs e)
        {
            ShowHideWarning();
        } 

        private void ShowHideWarning()
        {
            labelDriverWarning.ForeColor = Color.Salmon;

            // Both an empty list and a list with no selection show the warning; only a selected
            // driver item hides it.
            if (!(comboBoxDrivers.SelectedItem is ComboBoxItem<string>))
            {
                if (comboBoxDrivers.Items.Count == 0)
                {
                    // An empty list after enumeration means no camera drivers are registered at
                    // all, so the text points at installation rather than selection.
                    labelDriverWarning.Text = "No ASCOM drivers found." + Environment.NewLine + " - Is ASCOM platform installed? " + Environment.NewLine + " - Did you install an ASCOM driver from your camera manufacturer?";
                    labelDriverWarning.Visible = true;
                }
                else
                {
                    labelDriverWarning.Text = "Please select an ASCOM camera driver";
                    labelDriverWarning.Visible = true;
                }
                return;
            }

            labelDriverWarning.Visible = false;
        }

        /// <summary>
        /// The warning state is set on load as well, because SelectedIndexChanged may not fire when
        /// the bound setting leaves the list unselected.
        /// </summary>
        private void groupPanelCamera_Load(object sender, EventArgs e)
        {
            ShowHideWarning();
        }

        private void linkLabelShowAscomChooser_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                IAscomUtilities_Chooser chooser = AscomUtilities_Chooser.Create();
                chooser.DeviceType = "Camera";
                string progID = chooser.Choose(GetSelectedProgID());
                // The chooser returns "" if the user selected Cancel, so check for this
                if (string.IsNullOrEmpty(progID))
                {
                    return;
                }
                // The chooser may have registered a driver that was not in the list when it was
                // built, so the list and binder are rebuilt before selecting the returned ProgID;
                // selecting first could find no matching item.
                UpdateDriverList(_boundSettings);
                SelectDriverItem(progID);
            }
            catch (Exception ex)
            {
                ThemedMessageBox.ShowError(ex.Message, "Error", this.ParentForm);
            }
        }
    }
}
