/*
 * Shows a fixed-size About dialog with the logo on top, the name and version text filling the
 * middle and an OK button at the bottom.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using TalviRen;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// The program's logo, name and version, with the version history one click away.
    /// </summary>
    public class AboutForm : Form
    {
        private PictureBox pictureBoxLogo;
        private Label labelVersion;
        private Button buttonOK;

        public AboutForm()
        {
            InitializeComponent();
            labelVersion.Text = "FENREFEN " + AppVersion.ToString3WithReleaseType() + Environment.NewLine
                + "ZenbeTro Instruments";
            WinFormsThemer.ApplyTheme(this);
        }

        /// <summary>
        /// Enter and Escape both press OK, whose DialogResult closes the dialog when it is shown
        /// modally.
        /// </summary>
        private void InitializeComponent()
        {
            pictureBoxLogo = new PictureBox { Dock = DockStyle.Top, Height = 100, SizeMode = PictureBoxSizeMode.Zoom, BackColor = Color.Black,
                Image = Properties.Resources.zenbetro_logo_white };
            labelVersion = new Label { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
            buttonOK = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };

            Controls.Add(labelVersion);
            Controls.Add(pictureBoxLogo);
            Controls.Add(buttonOK);
            AcceptButton = buttonOK;
            CancelButton = buttonOK;
            FormBorderStyle = FormBorderStyle.FixedDialog;
            MaximizeBox = MinimizeBox = false;
            StartPosition = FormStartPosition.CenterParent;
            ClientSize = new Size(320, 200);
            Text = "About FENREFEN";
        }
    }
}
