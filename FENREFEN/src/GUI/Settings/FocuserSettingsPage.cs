/*
 * A settings page for focuser devices. The caller picks focuser instance 1 or 2, which binds that
 * instance's shared list of selectable profiles under its label. The overridden panel factory maps
 * the chosen profile's concrete type to a matching panel already bound to that profile's settings.
 * GuiToSettings then writes edits back through whichever panel is displayed, recording changed
 * groups in the caller's set.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using FENREFEN.GUI.Settings.Panels;
using FENREFEN.Devices.Profiles;
namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// Device selection and panel display come from DeviceSettingsPage. This class adds the
    /// focuser-specific list binding, the type-to-panel mapping and the ISettingsGui write-back.
    /// </summary>
    public class FocuserSettingsPage : DeviceSettingsPage, ISettingsGui
    {
        //---------------------------------------

        #region Private fields...
        private IContainer components = null;
        #endregion

        //------------------------------------------

        #region Constructor...
        public FocuserSettingsPage()
        {
            InitializeComponent();
        }

        #endregion

        //------------------------------------------
        #region Public methods...

        public void BindDeviceSelection(int focuserInstance)
        {
            // Instance 1 is the default, so any value other than 2 (such as 0, 3 or a negative
            // number) binds the Focuser1 label and the Focusers1 list.
            string label = "Focuser1";
            BindingList<DeviceProfile> deviceList = SettingsForm.SharedUI.SelectableDevices.Focusers1;

            if (focuserInstance == 2)
            {
                label = "Focuser2";
                deviceList = SettingsForm.SharedUI.SelectableDevices.Focusers2;
            }

            // Must be called after construction, since the constructor binds no device list.
            BindDeviceSelection(deviceList, label);
        }

        public void GuiToSettings(HashSet<TalviRen.Config.SettingsGroup> modifiedSettings)
        {
            // Edits reach the saved settings only through the displayed panel; a null panel is
            // silently skipped.
            if (DisplayedDevicePanel is ISettingsGui)
            {
                ((ISettingsGui)DisplayedDevicePanel).GuiToSettings(modifiedSettings);
            }
            else if (DisplayedDevicePanel != null)
            {
                // A panel without ISettingsGui keeps its edits out of the settings and adds
                // nothing to modifiedSettings. Only this warning reports it.
                TalviRen.Notification.Warning("Focuser panel '" + DisplayedDevicePanel.Name + "' does not implement ISettingsGui", "", null);
            }
        }

        /// <summary>
        /// The first matching profile type wins, so if one profile type derives from another, the
        /// base type's test must stay below the derived one. Unknown types return null.
        /// </summary>
        protected override Control GetSettingsPanelForDevice(DeviceProfile device)
        {
            // Each branch builds a new panel on every call and binds it to that profile's Settings
            // object. A null device fails every cast and falls through to the final null.
            var acrFocuser = device as AcrFocuserDeviceProfile;
            if (acrFocuser != null)
            {
                var focusPanel = new AcrFocuserSettingsPanel();
                focusPanel.BindSettings(acrFocuser.Settings);

                return focusPanel;
            }

            var maestroFocuser = device as MaestroFocuserDeviceProfile;
            if (maestroFocuser != null)
            {
                var maestroPanel = new MaestroFocuserSettingsPanel();
                maestroPanel.BindSettings(maestroFocuser.Settings);

                return maestroPanel;
            }

            var talsarenFocuser = device as TalsaRenFocuserDeviceProfile;
            if (talsarenFocuser != null)
            {
                var talsaRenPanel = new TalsaRenFocuserSettingsPanel();
                talsaRenPanel.BindSettings(talsarenFocuser.Settings);

                return talsaRenPanel;
            }

            var welteRiaFocuser = device as WelteRiaFocuserDeviceProfile;
            if (welteRiaFocuser != null)
            {
                var welteRiaPanel = new WelteRiaFocuserSettingsPanel();
                welteRiaPanel.BindSettings(welteRiaFocuser.Settings);

                return welteRiaPanel;
            }

            var solvavoFocuser = device as SolvavoFocuserDeviceProfile;
            if (solvavoFocuser != null)
            {
                var solvavoFocusPanel = new SolvavoFocuserSettingsPanel();
                solvavoFocusPanel.BindSettings(solvavoFocuser.Settings);
                // The controller is set after BindSettings, so this selection is applied on top of
                // the freshly bound settings.
                solvavoFocusPanel.SelectedController = solvavoFocuser.Controller;

                return solvavoFocusPanel;
            }

            // To add a focuser type, insert another cast-and-bind block above the final return,
            // placed according to the ordering rule in the summary.
            var edgeFocuser = device as EdgeControllerFocuserDeviceProfile;
            if (edgeFocuser != null)
            {
                var edgePanel = new EdgeControllerSettingsPanel();
                edgePanel.BindSettings(edgeFocuser.Settings);

                return edgePanel;
            }

            return null;
        }


        #endregion

        //------------------------------------------

        #region Clean up...
        protected override void Dispose(bool disposing)
        {
            // When disposing is false, managed components are left alone, and only the base
            // class's cleanup runs.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            // Base disposal runs on both paths, whether or not disposing is true.
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code
        /// <summary>
        /// Called once from the constructor, before any device list is bound.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
        }

        #endregion
    }
}
