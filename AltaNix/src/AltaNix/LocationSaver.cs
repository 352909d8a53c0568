/*
 * Restores a form's saved position, and optionally its size, when constructed. It then writes them
 * back to the configuration whenever the user finishes moving or resizing the form. Entries are
 * named from one base name with the suffixes _X, _Y, _Width and _Height.
 */
using TalviRen;
using TalviRen.Config;
using System;
using System.Windows.Forms;
using System.Drawing;

namespace AltaNix {
    // save and restore the location and size of a window
    public class LocationSaver {
        ConfigurationBase _config;
        string _configEntryName;
        string _configEntryX;
        string _configEntryY;
        string _configEntryWidth;
        string _configEntryHeight;
        bool _includeSize;

        public LocationSaver(Form form, ConfigurationBase config, string configEntryName, bool includeSize = false, int minWidth = 100, int minHeight = 100) {
            _config = config;
            _configEntryName = configEntryName;
            _includeSize = includeSize;
            _configEntryX = _configEntryName + "_X";
            _configEntryY = _configEntryName + "_Y";
            _configEntryWidth = _configEntryName + "_Width";
            _configEntryHeight = _configEntryName + "_Height";
            // int.MinValue marks a missing entry; the position is restored only when both X and Y
            // are present.
            var savedX = config.GetInt(_configEntryX, int.MinValue);
            var savedY = config.GetInt(_configEntryY, int.MinValue);
            if (savedX != int.MinValue && savedY != int.MinValue) {
                var UI_SEARCH_BUFFER = -10;
                var UI_DETECTION_TIMEOUT = -100;
                var SEARCH_BOTTOM_MARGIN = -2;
                var SEARCH_DETECTION_TIMEOUT = -100;
                // A saved point that GuiUtil.IsOnScreen rejects falls back to the default window
                // placement.
                if (GuiUtil.IsOnScreen(savedX, savedY, UI_SEARCH_BUFFER, UI_DETECTION_TIMEOUT, SEARCH_BOTTOM_MARGIN, SEARCH_DETECTION_TIMEOUT)) {
                    // StartPosition must be Manual for the assigned Location to be used when the
                    // form is shown.
                    form.StartPosition = FormStartPosition.Manual;
                    form.Location = new System.Drawing.Point(savedX, savedY);
                } else {
                    form.StartPosition = FormStartPosition.WindowsDefaultLocation;
                }
            }
            if (_includeSize) {
                var savedWidth = config.GetInt(_configEntryWidth, int.MinValue);
                var savedHeight = config.GetInt(_configEntryHeight, int.MinValue);
                // Both saved sizes must exceed the minimums strictly: a saved width of 100 with
                // minWidth 100 keeps the form's current size. Missing entries (int.MinValue) also
                // fail this test.
                if (savedWidth > minWidth && savedHeight > minHeight) {
                    form.Width = savedWidth;
                    form.Height = savedHeight;
                }
            }
            // ResizeEnd is raised when the user finishes a move as well as a resize, so both are
            // saved.
            form.ResizeEnd += Form_ResizeEnd;
        }

        public static LocationSaver Remember(Form form, TalviRen.Config.ConfigurationBase config, string configEntryName, bool includeSize) {
            return (new LocationSaver(form, config, configEntryName, includeSize));
        }

        void Form_ResizeEnd(object sender, EventArgs e) {
            var form = (Form)sender;
            _config.Set(_configEntryX, form.Location.X);
            _config.Set(_configEntryY, form.Location.Y);
            if (_includeSize) {
                _config.Set(_configEntryWidth, form.Width);
                _config.Set(_configEntryHeight, form.Height);
            }
            try {
                _config.Save();
            } catch {
                // nothing to do here... user cancelled dialog or something. Not worth an error message
            }
        }
    }
}
