using System;
using System.Collections.Generic;
using System.Windows.Forms;
using TalviRen.Config;
using FENREFEN.Devices.Profiles;
using FENREFEN.GUI.Settings.Panels;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// What the pages of one settings window share: the device choice being edited (written to
    /// App.Settings only on OK), the lists of devices that can be chosen, and one settings control
    /// per controller, which the panels of all devices on that controller show in turn.
    /// </summary>
    public class SharedSettingsUI
    {
        private readonly Dictionary<DeviceProfile, Control> _controllerUIs = new Dictionary<DeviceProfile, Control>();
        private bool _isModifyingSelection;

        public SharedSettingsUI()
        {
            SelectedDevices = new DeviceProfileSelection();
            SelectedDevices.FromSettings();
            SelectableDevices = new SelectableDeviceProfiles();
            SelectableDevices.Update(SelectedDevices);
            SelectedDevices.PropertyChangedToValue += SelectedDevices_PropertyChangedToValue;
        }

        public SelectableDeviceProfiles SelectableDevices { get; }
        public DeviceProfileSelection SelectedDevices { get; }

        /// <summary>
        /// Moves the shared control into the container in place of what it held (the designer's
        /// placeholder, or another controller's control), and returns it.
        /// </summary>
        public static T PopulateSharedUI<T>(Panel container, Func<T> getOrCreate) where T : Control
        {
            T sharedUI = getOrCreate();
            if (sharedUI == null || sharedUI.Parent == container)
                return sharedUI;
            container.SuspendLayout();
            container.Controls.Clear();
            container.Controls.Add(sharedUI);
            container.ResumeLayout();
            return sharedUI;
        }

        public ucTalsaRenControllerSettings GetOrCreateUcTalsaRenControllerSettings()
        {
            var controller = App.DeviceProfiles.TalsaRenController;
            return GetOrCreate(controller, () => { var ui = new ucTalsaRenControllerSettings(); ui.BindSettings(controller.Settings); return ui; });
        }

        public ucMaestroControllerSettings GetOrCreateUcMaestroControllerSettings()
        {
            var controller = App.DeviceProfiles.MaestroController;
            return GetOrCreate(controller, () => { var ui = new ucMaestroControllerSettings(); ui.BindSettings(controller.Settings); return ui; });
        }

        public ucAcrControllerSettings GetOrCreateUcAcrControllerSettings()
        {
            var controller = App.DeviceProfiles.AcrController;
            return GetOrCreate(controller, () => { var ui = new ucAcrControllerSettings(); ui.BindSettings(controller.Settings); return ui; });
        }

        public ucSolvavoControllerSettings GetOrCreateSolvavoControllerSettings(SolvavoControllerDeviceProfile controller)
        {
            return GetOrCreate(controller, () => { var ui = new ucSolvavoControllerSettings(); ui.BindSettings(controller.Settings); return ui; });
        }

        public ucWelteRiaControllerSettings GetOrCreateWelteRiaControllerSettings(WelteRiaControllerDeviceProfile controller)
        {
            return GetOrCreate(controller, () => { var ui = new ucWelteRiaControllerSettings(); ui.BindSettings(controller.Settings); return ui; });
        }

        /// <summary>
        /// Writes every controller control made so far back into its settings. Panels only mark
        /// their controller's settings as modified; this is where the edits land.
        /// </summary>
        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
            foreach (var ui in _controllerUIs.Values)
                ((ISettingsGui)ui).GuiToSettings(modifiedSettings);
        }

        private T GetOrCreate<T>(DeviceProfile controller, Func<T> create) where T : Control
        {
            // A panel whose controller list has nothing chosen asks for none.
            if (controller == null)
                return null;
            if (!_controllerUIs.TryGetValue(controller, out Control ui))
            {
                ui = create();
                _controllerUIs[controller] = ui;
            }
            return (T)ui;
        }

        /// <summary>
        /// A device the user chooses may bring its companions along (a mount its telescope,
        /// focuser and rotator); then the lists of what can still be chosen follow the new choice.
        /// </summary>
        private void SelectedDevices_PropertyChangedToValue(string propertyName, object value)
        {
            if (_isModifyingSelection)
                return;
            _isModifyingSelection = true;
            try
            {
                (value as DeviceProfile)?.AutoModifySelection(SelectedDevices);
                SelectableDevices.Update(SelectedDevices);
            }
            finally
            {
                _isModifyingSelection = false;
            }
        }
    }
}
