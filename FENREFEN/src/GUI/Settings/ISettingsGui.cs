using System.Collections.Generic;
using TalviRen.Config;

namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// A page, panel or shared control of the settings window: on OK it writes its controls back
    /// into the bound settings and adds each group it touched to modifiedSettings, which the
    /// window then saves.
    /// </summary>
    public interface ISettingsGui
    {
        void GuiToSettings(HashSet<SettingsGroup> modifiedSettings);
    }

    /// <summary>
    /// A panel that shows one of the shared controller controls (SharedSettingsUI); it moves
    /// that control into its own container each time it is shown.
    /// </summary>
    public interface IHasSharedUI
    {
        void GrabSharedUI();
    }

    /// <summary>
    /// A panel that restyles some of its controls after the window's theme has been applied.
    /// </summary>
    public interface IHasCustomStyles
    {
        void StyleControlsAfterThemeApplied();
    }
}
