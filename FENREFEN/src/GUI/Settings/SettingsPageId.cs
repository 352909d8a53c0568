namespace FENREFEN.GUI.Settings
{
    /// <summary>
    /// The pages of the settings window, in the order of its page list.
    /// </summary>
    public enum SettingsPageId
    {
        SystemOverview,
        Mount,
        Telescope,
        Focuser1,
        Focuser2,
        Rotator1,
        Rotator2,
        Camera1,
        OtaAccessory,
        MirrorCover,
        Dome,
        TemperatureManager
    }
}
