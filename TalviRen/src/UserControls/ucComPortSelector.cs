/*
 * Shows a port name on a button, with an optional label button to its left. Clicking either one
 * opens a port identification dialog just below the control, and an OK result becomes
 * SelectedPort. Setting SelectedPort updates the button text and raises SelectedPortChanged only
 * when the value differs. This includes the initial COM1 set in the constructor, before any
 * handler can be attached.
 */
using System.ComponentModel;

namespace TalviRen.UserControls {
    public class ucComPortSelector : System.Windows.Forms.UserControl {
        private string _selectedPort;
        private System.Windows.Forms.Button buttonLabelLeft;
        private System.Windows.Forms.Button buttonComPort;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private IContainer components = null;

        public event System.EventHandler SelectedPortChanged;

        public ucComPortSelector() {
            InitializeComponent();

            // Transparent hover and press colours make the flat label button read as plain text.
            buttonLabelLeft.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            buttonLabelLeft.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.SelectedPort = "COM1"; // Initial port 
        }

        public string SelectedPort {
            get { return this._selectedPort; }
            set {
                // Assigning the current value again is ignored, so no duplicate change event is
                // raised.
                if (value != this._selectedPort) {
                    this._selectedPort = value;
                    buttonComPort.Text = value;
                    System.EventHandler h = SelectedPortChanged;
                    if (h != null) h(this, System.EventArgs.Empty);
                }
            }
        }

        [DefaultValue(@"Po&rt:")]
        [Description("The label text to show on the left. May include an accelerator key.")]
        public string LeftLabel {
            get { return this.buttonLabelLeft.Text; }
            set {
                this.buttonLabelLeft.Text = value;
                // Only an empty string hides the label; null leaves it visible.
                this.buttonLabelLeft.Visible = value != "";
            }
        }

        public System.Drawing.Color ButtonBackColor {
            get { return buttonComPort.BackColor; }
            set {
                buttonComPort.BackColor = value; 
            }
        }

        public System.Windows.Forms.FlatStyle ButtonFlatStyle {
            get { return buttonComPort.FlatStyle; }
            set { buttonComPort.FlatStyle = value; }
        }

        private void ShowPortSelection() {
            using (TalviRen.Forms.ComPortIdentificationDialog dialog = new Forms.ComPortIdentificationDialog()) {
                dialog.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
                // Places the dialog's top-left corner at the control's bottom-left corner, in
                // screen coordinates.
                dialog.Location = this.PointToScreen(new System.Drawing.Point(0, this.Height));
                dialog.SelectPort(this.SelectedPort);
                if (dialog.ShowDialog() == System.Windows.Forms.DialogResult.OK) {
                    this.SelectedPort = dialog.SelectedPort;
                }
            }
        }

        private void ButtonLabelLeft_Click(object sender, System.EventArgs e) {
            ShowPortSelection();
        }

        private void ButtonComPort_Click(object sender, System.EventArgs e) {
            ShowPortSelection();
        }

        /// <summary>
        /// Whenever the label button receives focus, focus moves on to the port button, so the
        /// label never keeps it.
        /// </summary>
        private void ButtonLabelLeft_Enter(object sender, System.EventArgs e) {
            buttonComPort.Focus();
        }

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing) {
            if (disposing) {
                if (components != null) {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }


        #region Component Designer generated code

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(ucComPortSelector));
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.buttonLabelLeft = new System.Windows.Forms.Button();
            this.buttonComPort = new System.Windows.Forms.Button();
            this.flowLayoutPanel1.SuspendLayout();
            this.SuspendLayout();
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.buttonLabelLeft);
            this.flowLayoutPanel1.Controls.Add(this.buttonComPort);
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Margin = new System.Windows.Forms.Padding(0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(114, 23);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // buttonLabelLeft
            // 
            this.buttonLabelLeft.AutoSize = true;
            this.buttonLabelLeft.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.buttonLabelLeft.FlatAppearance.BorderSize = 0;
            this.buttonLabelLeft.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
            this.buttonLabelLeft.Location = new System.Drawing.Point(0, 0);
            this.buttonLabelLeft.Margin = new System.Windows.Forms.Padding(0);
            this.buttonLabelLeft.Name = "buttonLabelLeft";
            this.buttonLabelLeft.Size = new System.Drawing.Size(39, 23);
            this.buttonLabelLeft.TabIndex = 1;
            this.buttonLabelLeft.Text = "Po&rt:";
            this.buttonLabelLeft.UseVisualStyleBackColor = false;
            this.buttonLabelLeft.Click += new System.EventHandler(this.ButtonLabelLeft_Click);
            this.buttonLabelLeft.Enter += new System.EventHandler(this.ButtonLabelLeft_Enter);
            // 
            // buttonComPort
            // 
            this.buttonComPort.Anchor = System.Windows.Forms.AnchorStyles.Left;
            this.buttonComPort.Image = ((System.Drawing.Image)(resources.GetObject("buttonComPort.Image")));
            this.buttonComPort.ImageAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.buttonComPort.Location = new System.Drawing.Point(39, 0);
            this.buttonComPort.Margin = new System.Windows.Forms.Padding(0);
            this.buttonComPort.Name = "buttonComPort";
            this.buttonComPort.Padding = new System.Windows.Forms.Padding(5, 0, 0, 0);
            this.buttonComPort.Size = new System.Drawing.Size(75, 23);
            this.buttonComPort.TabIndex = 0;
            this.buttonComPort.Text = "COM1";
            this.buttonComPort.TextAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonComPort.UseVisualStyleBackColor = true;
            this.buttonComPort.Click += new System.EventHandler(this.ButtonComPort_Click);
            // 
            // ucComPortSelector
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AutoSize = true;
            this.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.BackColor = System.Drawing.Color.Transparent;
            this.Controls.Add(this.flowLayoutPanel1);
            this.Margin = new System.Windows.Forms.Padding(0);
            this.Name = "ucComPortSelector";
            this.Size = new System.Drawing.Size(114, 23);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.flowLayoutPanel1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion
    }
}
