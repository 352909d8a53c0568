/*
 * Builds a two-column form of labelled inputs and, on Send (the button or Enter), passes the
 * chosen method, trimmed host and route, body and token to EdgeControllerClient.Request. The
 * returned text, or the exception message, goes into the read-only monospace response box.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using AltaNix;
using FENREFEN.EdgeController;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Sends one request to an EdgeController (host, method, route, bearer token and an optional
    /// JSON body) through EdgeControllerClient and shows the reply.
    /// </summary>
    public class EdgeControllerClientTesterForm : Form
    {
        private TextBox textBoxHost, textBoxRoute, textBoxToken, textBoxPayload, textBoxResponse;
        private ComboBox comboBoxMethod;
        private Button buttonSend;

        public EdgeControllerClientTesterForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        private void buttonSend_Click(object sender, EventArgs e)
        {
            // An empty or whitespace-only body is sent as null; a non-blank body is sent exactly
            // as typed, without trimming.
            string payload = textBoxPayload.Text.Trim().Length > 0 ? textBoxPayload.Text : null;
            try
            {
                textBoxResponse.Text = EdgeControllerClient.Request((string)comboBoxMethod.SelectedItem, textBoxHost.Text.Trim(),
                    textBoxRoute.Text.Trim(), payload, textBoxToken.Text);
            }
            catch (Exception ex)
            {
                // The error replaces any earlier response, so the box always shows the outcome of
                // the latest Send.
                textBoxResponse.Text = "Error: " + ex.Message;
            }
        }

        private void InitializeComponent()
        {
            textBoxHost = new TextBox { Text = "127.0.0.1", Dock = DockStyle.Fill };
            comboBoxMethod = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
            comboBoxMethod.Items.AddRange(new object[] { "GET", "POST", "PUT" });
            comboBoxMethod.SelectedIndex = 0;
            textBoxRoute = new TextBox { Text = "/v1/status/components", Dock = DockStyle.Fill };
            textBoxToken = new TextBox { Dock = DockStyle.Fill };
            textBoxPayload = new TextBox { Dock = DockStyle.Fill, Multiline = true, Height = 60 };
            buttonSend = new Button { Text = "Send", AutoSize = true };
            buttonSend.Click += buttonSend_Click;
            textBoxResponse = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Both, Font = new Font(FontFamily.GenericMonospace, 9) };

            var table = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 2 };
            table.ColumnStyles.Add(new ColumnStyle(SizeType.AutoSize));
            table.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100));
            string[] labels = { "Host", "Method", "Route", "Bearer token", "JSON body", "", "Response" };
            Control[] fields = { textBoxHost, comboBoxMethod, textBoxRoute, textBoxToken, textBoxPayload, buttonSend, textBoxResponse };
            for (int i = 0; i < fields.Length; i++)
            {
                table.RowStyles.Add(i == fields.Length - 1 ? new RowStyle(SizeType.Percent, 100) : new RowStyle(SizeType.AutoSize));
                table.Controls.Add(new Label { Text = labels[i], AutoSize = true, Anchor = AnchorStyles.Left }, 0, i);
                table.Controls.Add(fields[i], 1, i);
            }

            Controls.Add(table);
            AcceptButton = buttonSend;
            ClientSize = new Size(560, 400);
            Text = "EdgeController client tester";
        }
    }
}
