using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using TalviRen.Config;

namespace FENREFEN.GUI.Settings.Panels
{
    /// <summary>
    /// Panel for the MaxIm DL camera, which keeps its settings in MaxIm DL itself: there is
    /// nothing to bind or save here.
    /// </summary>
    public class MaximCameraSettingsPanel : UserControl, ISettingsGui
    {
        public MaximCameraSettingsPanel()
        {
            InitializeComponent();
        }

        public void GuiToSettings(HashSet<SettingsGroup> modifiedSettings)
        {
        }

        #region Component Designer generated code

        private Label label1;

        private void InitializeComponent()
        {
            this.label1 = new Label { AutoSize = true, Location = new Point(3, 3), Name = "label1", Text = "The camera is set up in MaxIm DL (Camera Control, Setup)." };
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AutoSize = true;
            this.Controls.Add(this.label1);
            this.Name = "MaximCameraSettingsPanel";
        }

        #endregion
    }
}
