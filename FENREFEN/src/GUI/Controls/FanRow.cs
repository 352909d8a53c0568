/*
 * Builds the controls for one fan's table row: a name label, a clickable status label and a menu
 * button. User requests to switch the fan are raised through OnSetFan with the fan's role and the
 * wanted on/off state. A click on the status label reads the label's Tag as the current state and
 * asks for the opposite. The menu items ask for on or off directly.
 */
using System;
using FENREFEN.Services;
using System.Windows.Forms;

using FanRole = FENREFEN.Services.FanService.FanRole;

namespace FENREFEN.GUI.Controls
{
    /// <summary>
    /// Holds the UI controls for a single fan.
    /// </summary>
    class FanRow
    {
        public AltaNix.Controls.ucMenuButton MenuButton { get; }

        private FanRole _fanRole;

        public Label NameLabel { get; }
        public Label StatusLabel { get; }

        public FanRow(FanRole role, string name)
        {
            _fanRole = role;

            NameLabel = new Label
            {
                Anchor = AnchorStyles.Right,
                AutoSize = true,
                Text = name,
            };

            // Tag starts false, so a click before the owner has stored any state asks for the fan
            // to be turned on.
            StatusLabel = new Label
            {
                AutoSize = true,
                BorderStyle = BorderStyle.FixedSingle,
                BackColor = System.Drawing.Color.Black,
                MinimumSize = new System.Drawing.Size(50, 2),
                TextAlign = System.Drawing.ContentAlignment.MiddleCenter,
                Padding = new Padding(4, 4, 4, 4),
                Anchor = AnchorStyles.Left,
                Cursor = Cursors.Hand,
                Tag = false,
            };

            StatusLabel.Click += (sender, e) =>
            {
                bool isFanOn = false;
                // Tag is normally set by FanTable.UpdateFanLabel. If it is not a bool, the click
                // raises nothing.
                if (StatusLabel.Tag is bool)
                {
                    isFanOn = (bool)StatusLabel.Tag;
                    OnSetFan.Invoke(_fanRole, !isFanOn);
                }
            };

            MenuButton = new AltaNix.Controls.ucMenuButton();
            MenuButton.FlatStyle = FlatStyle.Flat;
            AltaNix.WinFormsThemer.ApplyTheme(MenuButton);
            SetupFanMenu();
        }
        /// <summary>
        /// Raised with the fan's role and true for on, false for off, whether the request comes
        /// from the status label or the menu.
        /// </summary>
        public event System.Action<FanRole, bool> OnSetFan;

        /// <summary>
        /// Builds the menu behind MenuButton. Each item asks for a fixed state, so it does not
        /// depend on the label's Tag.
        /// </summary>
        private void SetupFanMenu()
        {
            var fanMenu = new ContextMenuStrip();

            fanMenu.Items.Add("Turn On", null, (sender, e) => OnSetFan.Invoke(_fanRole, true));
            fanMenu.Items.Add("Turn Off", null, (sender, e) => OnSetFan.Invoke(_fanRole, false));

            AltaNix.WinFormsThemer.ApplyTheme(fanMenu);
            MenuButton.Menu = fanMenu;
        }
    }
}
