/*
 * Modal dialog that asks for one value and returns it as a string, int or double.
 * GetMultipleInputs shows a new dialog for each prompt and picks the typed property and parse
 * check from the runtime type of each initial value. The value is held in one shared string: it
 * goes into the text box on Load and comes back out when OK is pressed, where the chosen parse
 * check runs before the dialog closes. The typed properties must therefore be set before
 * ShowDialog and read only after it returns OK.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace TalviRen.Forms
{
    /// <summary>
    /// Dialog with a prompt text box and two buttons: "OK" and "Cancel".
    /// </summary>
    public class InputPromptDialog : Form
    {
        /// <summary>
        /// Backing text for InputString, InputInt and InputDouble; it holds whatever was last typed
        /// or assigned, including text that failed validation.
        /// </summary>
        string _inputValue;

        private Button buttonCancel;
        private Button buttonOk;
        private TextBox textBoxValue;
        private Label labelPromptText;
        private TableLayoutPanel tableLayoutPanel;
        private System.ComponentModel.IContainer components = null;

        /// <summary>
        /// Returns values by prompting the user once for each prompt.
        /// </summary>
        /// <remarks>
        /// Uses the runtime type of the initial value to determine the <see cref="InputPromptDialog"/> mode.
        /// </remarks>
        public static object[] GetMultipleInputs(string[] prompts, object[] initialValues)
        {
            if (prompts.Length != initialValues.Length)
            {
                throw new ArgumentException("input arrays must be the same length");
            }

            var values = new object[prompts.Length];
            for (int q = 0; q < prompts.Length; q++)
            {
                using (var dlg = new InputPromptDialog())
                {
                    dlg.StartPosition = FormStartPosition.CenterParent;
                    dlg.PromptText = prompts[q];
                    Func<object> getFunction;
                    // Only boxed double, int and string values pass these checks; other numeric
                    // types such as float or long fall through to the exception below.
                    if (initialValues[q] is double)
                    {
                        dlg.ValidateDouble = true;
                        dlg.InputDouble = (double)initialValues[q];
                        // The closure captures dlg, so the value is read only after ShowDialog
                        // returns and is converted by the property chosen here.
                        getFunction = () => dlg.InputDouble;
                    }
                    else if (initialValues[q] is int)
                    {
                        dlg.ValidateInt = true;
                        dlg.InputInt = (int)initialValues[q];
                        getFunction = () => dlg.InputInt;
                    }
                    else if (initialValues[q] is string)
                    {
                        dlg.InputString = initialValues[q] as string;
                        getFunction = () => dlg.InputString;
                    }
                    else
                    {
                        throw new ArgumentException("Datatype not supported: " + initialValues[q].GetType());
                    }
                    // Cancelling any prompt abandons the whole sequence: values already collected
                    // are discarded and null is returned.
                    if (dlg.ShowDialog() != DialogResult.OK)
                    {
                        return null;
                    }
                    values[q] = getFunction();
                }
            }

            return values;
        }

        public InputPromptDialog()
        {
            InitializeComponent();
        }

        public string PromptText
        {
            get { return labelPromptText.Text; }
            set { labelPromptText.Text = value; }
        }

        public string InputString
        {
            get { return _inputValue; }
            set { _inputValue = value; }
        }

        public int InputInt
        {
            // Throws if the text is not an integer; ButtonOk_Click relies on this exception to
            // reject the input.
            get { return int.Parse(InputString); }
            set { InputString = value.ToString(); }
        }

        public double InputDouble
        {
            get { return double.Parse(InputString); }
            // ToString and Parse both use the current culture, so a value keeps the same format on
            // its way through the text box.
            set { InputString = value.ToString(); }
        }

        public bool ValidateInt
        {
            get;
            set;
        }

        public bool ValidateDouble
        {
            get;
            set;
        }
        
        /// <summary>
        /// Runs when the dialog loads, so InputString must be assigned before ShowDialog; selecting
        /// all lets typing replace the initial value.
        /// </summary>
        private void TextPromptDialog_Load(object sender, EventArgs e)
        {
            textBoxValue.Text = InputString;
            textBoxValue.SelectAll();
        }

        private void ButtonOk_Click(object sender, EventArgs e)
        {
            // Stored before validation, so rejected text stays in InputString while the dialog
            // remains open.
            InputString = textBoxValue.Text;
            if (ValidateInt)
            {
                try
                {
                    int parsedInt = InputInt;
                }
                catch (Exception)
                {
                    GuiUtil.ErrorDialog("Please enter a valid integer");
                    // Returning without setting DialogResult keeps the dialog open for another
                    // try.
                    return;
                }
            }
            if (ValidateDouble)
            {
                try
                {
                    double parsedDouble = InputDouble;
                }
                catch (Exception)
                {
                    GuiUtil.ErrorDialog("Please enter a valid number");
                    return;
                }
            }

            DialogResult = DialogResult.OK;
            Close();
        }

        private void ButtonCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }

        private void tableLayoutPanel_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the form width following the auto-sized panel; for example, a panel at x 12
            // with width 181 ends at 193, giving a client width of 201.
            ClientSize = new System.Drawing.Size(tableLayoutPanel.Right + 8, ClientSize.Height);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// AcceptButton sends Enter to ButtonOk_Click, so validation also runs from the keyboard,
        /// and CancelButton maps Escape to buttonCancel.
        /// </summary>
        private void InitializeComponent()
        {
            this.labelPromptText = new Label();
            this.textBoxValue = new TextBox();
            this.buttonOk = new Button();
            this.buttonCancel = new Button();
            this.tableLayoutPanel = new TableLayoutPanel();
            this.tableLayoutPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // labelPromptText
            // 
            this.labelPromptText.Anchor = AnchorStyles.Right;
            this.labelPromptText.AutoSize = true;
            this.labelPromptText.Location = new Point(3, 6);
            this.labelPromptText.Name = "labelPromptText";
            this.labelPromptText.Size = new Size(61, 13);
            this.labelPromptText.TabIndex = 0;
            this.labelPromptText.Text = "New value:";
            // 
            // textBoxValue
            // 
            this.textBoxValue.Location = new Point(70, 3);
            this.textBoxValue.Name = "textBoxValue";
            this.textBoxValue.Size = new Size(108, 20);
            this.textBoxValue.TabIndex = 1;
            // 
            // buttonOk
            // 
            this.buttonOk.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonOk.Location = new Point(42, 57);
            this.buttonOk.Name = "buttonOk";
            this.buttonOk.Size = new Size(75, 23);
            this.buttonOk.TabIndex = 1;
            this.buttonOk.Text = "OK";
            this.buttonOk.UseVisualStyleBackColor = true;
            this.buttonOk.Click += new EventHandler(this.ButtonOk_Click);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.buttonCancel.DialogResult = DialogResult.Cancel;
            this.buttonCancel.Location = new Point(123, 57);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 2;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new EventHandler(this.ButtonCancel_Click);
            // 
            // tableLayoutPanel
            // 
            this.tableLayoutPanel.AutoSize = true;
            this.tableLayoutPanel.AutoSizeMode = AutoSizeMode.GrowAndShrink;
            this.tableLayoutPanel.ColumnCount = 2;
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel.Controls.Add(this.labelPromptText, 0, 0);
            this.tableLayoutPanel.Controls.Add(this.textBoxValue, 1, 0);
            this.tableLayoutPanel.Location = new Point(12, 12);
            this.tableLayoutPanel.Name = "tableLayoutPanel";
            this.tableLayoutPanel.RowCount = 1;
            this.tableLayoutPanel.RowStyles.Add(new RowStyle(SizeType.Percent, 100F));
            this.tableLayoutPanel.Size = new Size(181, 26);
            this.tableLayoutPanel.TabIndex = 0;
            this.tableLayoutPanel.SizeChanged += new EventHandler(this.tableLayoutPanel_SizeChanged);
            // 
            // InputPromptDialog
            // 
            this.AcceptButton = this.buttonOk;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new Size(210, 92);
            this.Controls.Add(this.tableLayoutPanel);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOk);
            this.Name = "InputPromptDialog";
            this.Text = "Input";
            this.Load += new EventHandler(this.TextPromptDialog_Load);
            this.tableLayoutPanel.ResumeLayout(false);
            this.tableLayoutPanel.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
