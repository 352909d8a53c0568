/*
 * Builds the controls for one heater's table row: a name label, a clickable status label and a
 * menu button. A click on the status label, or the "Set power" menu item, opens an integer prompt
 * placed next to the status label. On OK, the entered value is raised through OnSetHeater together
 * with the heater's role. The "Turn Off" item raises 0 at once without a prompt.
 */
using FENREFEN.Services;
using System;
using System.Drawing;
using System.Windows.Forms;

using HeaterRole = FENREFEN.Services.HeaterService.HeaterRole;
using HeaterService = FENREFEN.Services.HeaterService;

namespace FENREFEN.GUI.Controls
{
    /// <summary>
    /// Holds the UI controls for a single heater.
    /// </summary>
    class HeaterRow
    {
        public AltaNix.Controls.ucMenuButton MenuButton { get; }

        private HeaterRole _heaterRole;

        public Label NameLabel { get; }
        public Label StatusLabel { get; }

        public HeaterRow(HeaterRole role, string name)
        {
            _heaterRole = role;

            NameLabel = new Label
            {
                Anchor = AnchorStyles.Right,
                AutoSize = true,
                Text = name,
            };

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
                PromptAndSetHeaterPower();
            };

            MenuButton = new AltaNix.Controls.ucMenuButton();
            MenuButton.FlatStyle = FlatStyle.Flat;
            AltaNix.WinFormsThemer.ApplyTheme(MenuButton);
            SetupHeaterMenu();
        }
        /// <summary>
        /// Raised with the heater's role and the requested power, where 0 means off.
        /// </summary>
        public event System.Action<HeaterService.HeaterRole, int> OnSetHeater;

        /// <summary>
        /// Builds the menu behind MenuButton. "Set power" goes through the same prompt as a click
        /// on the label.
        /// </summary>
        private void SetupHeaterMenu()
        {
            var fanMenu = new ContextMenuStrip();

            fanMenu.Items.Add("Set power", null, (sender, e) => PromptAndSetHeaterPower());
            fanMenu.Items.Add("Turn Off", null, (sender, e) => OnSetHeater.Invoke(_heaterRole, 0));

            AltaNix.WinFormsThemer.ApplyTheme(fanMenu);
            MenuButton.Menu = fanMenu;
        }

        private void PromptAndSetHeaterPower()
        {
            // The using block disposes of the dialog whether it is confirmed or cancelled.
            using (AltaNix.InputPromptDialog dlg = new AltaNix.InputPromptDialog())
            {
                dlg.PromptText = "Heater power (0 = off):";
                dlg.ValidateInt = true;
                AltaNix.WinFormsThemer.ApplyTheme(dlg);

                // The prompt opens at 50 each time, not at the heater's current power.
                dlg.InputInt = 50; // Default value

                AltaNix.GuiUtil.AlignFormWithControl(dlg, StatusLabel);
                // Any result other than OK, such as a cancel, leaves the heater unchanged and
                // raises nothing.
                if (dlg.ShowDialog() != DialogResult.OK)
                    return;

                // The value from the prompt is passed on as entered. This method sets no range of
                // its own.
                OnSetHeater.Invoke(_heaterRole, dlg.InputInt);
            }

        }
    }
}
