/*
 * Two settings groups for the user interface. GuiSettings owns GUI.cfg in the shared settings
 * directory and holds two window flags plus a nested SkyChartSettings. SkyChartSettings holds the
 * sky chart's display switches, its faintest magnitude and its refresh interval. Each setting is
 * registered with Add under the key it is stored by, together with its default.
 */
using TalviRen;
using TalviRen.Config;

namespace FENREFEN.Settings
{
    class GuiSettings : SettingsGroup
    {
        public readonly Setting<bool> ShowLogWindow;
        public readonly Setting<bool> ConfirmBeforeClosing;

        public readonly SkyChartSettings SkyChart;

        public GuiSettings() : base()
        {
            DefaultFilename = "GUI.cfg";
            DefaultDirectory = Paths.Fenrefen.Settings;
            
            Add(ref ShowLogWindow, "ShowLogWindow", false);
            Add(ref ConfirmBeforeClosing, "ConfirmBeforeClosing", true);

            // The child is built with the keyword SkyChart and sets no file of its own. It is
            // registered with this group, which names the file.
            Add(ref SkyChart, new SkyChartSettings("SkyChart"));        
        }
    }

    class SkyChartSettings : SettingsGroup
    {
        public readonly Setting<bool> FlipEastWest;
        public readonly Setting<bool> ShowAltAzGrid;
        public readonly Setting<bool> ShowRaDecGrid;
        public readonly Setting<bool> ShowStars;
        public readonly Setting<bool> ShowNgcObjects;
        public readonly Setting<bool> ShowSolarSystemObjects;
        public readonly Setting<bool> ShowGalacticPlane;
        public readonly Setting<bool> ShowLocalHorizon;
        public readonly Setting<bool> ShowZenith;
        public readonly Setting<bool> ShowMeridian;
        public readonly Setting<bool> ShowConstellationLines;
        public readonly Setting<bool> ShowLabels;
        public readonly Setting<double> FaintestMag;
        public readonly Setting<double> RefreshIntervalSeconds;

        /// <summary>
        /// Takes its keyword from the parent that creates it, and registers the keys below under
        /// that keyword's group.
        /// </summary>
        public SkyChartSettings(string keyword) : base(keyword)
        {
            Add(ref FlipEastWest, "FlipEastWest", false);
            Add(ref ShowAltAzGrid, "ShowAltAzGrid", true);
            Add(ref ShowRaDecGrid, "ShowRaDecGrid", true);
            Add(ref ShowStars, "ShowStars", true);
            Add(ref ShowNgcObjects, "ShowNgcObjects", true);
            Add(ref ShowSolarSystemObjects, "ShowSolarSystemObjects", true);
            Add(ref ShowGalacticPlane, "ShowGalacticPlane", true);
            Add(ref ShowLocalHorizon, "ShowLocalHorizon", false);
            Add(ref ShowZenith, "ShowZenith", true);
            Add(ref ShowMeridian, "ShowMeridian", true);
            Add(ref ShowConstellationLines, "ShowConstellationLines", true);
            Add(ref ShowLabels, "ShowLabels", true);
            // The integer literals 4 and 5 widen to the double defaults 4.0 and 5.0.
            Add(ref FaintestMag, "FaintestMag", 4);
            Add(ref RefreshIntervalSeconds, "RefreshIntervalSeconds", 5);
        }
    }
}
