/*
 * Sends one SNTP query when Query is clicked (or Enter is pressed, since Query is the accept
 * button) and writes the reply into a read-only monospaced box. The reply text gives the server's
 * identity, server and local UTC, the round trip, and the clock error with its bounds. The server
 * box may carry a port after a single colon, which the handler splits off before setting the
 * client's server. Errors thrown from the query onward replace the result text with an error line.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using AltaNix;
using TalviRen.Net;

namespace FENREFEN.GUI.Forms
{
    /// <summary>
    /// Asks an SNTP server (the one the user enters) for the time and shows how far this
    /// computer's clock is from it, and how long the round trip took.
    /// </summary>
    public class NetworkTimeForm : SingleInstanceForm
    {
        private TextBox textBoxServer, textBoxResult;
        private Button buttonQuery;

        public NetworkTimeForm()
        {
            InitializeComponent();
            WinFormsThemer.ApplyTheme(this);
        }

        private void buttonQuery_Click(object sender, EventArgs e)
        {
            // The query blocks on DNS and UDP, up to the client's timeout for each.
            var client = new SntpClient();
            string server = textBoxServer.Text.Trim();
            // Only a lone colon counts as a port separator. For "host:1234" the colon is at 4, so
            // the port becomes 1234 and the host "host". Text with two or more colons, such as an
            // IPv6 literal, is passed on whole, and a colon at index 0 is ignored.
            int colon = server.LastIndexOf(':');
            if (colon > 0 && server.IndexOf(':') == colon)
            {
                client.NtpPort = int.Parse(server.Substring(colon + 1));
                server = server.Substring(0, colon);
            }
            client.NtpServer = server;
            try
            {
                DateTime serverUtc = client.GetNetworkTime();
                var text = new StringBuilder();
                text.AppendLine($"Server: {client.NtpServer} ({client.ResolvedIpAddress}), stratum {client.Stratum}, reference {client.ReferenceIdentifier}");
                text.AppendLine($"Server UTC: {serverUtc:yyyy-MM-dd HH:mm:ss.fff}");
                // This is read after GetNetworkTime has returned, so it is later than the moment
                // the server stamped its reply.
                text.AppendLine($"Local UTC:  {DateTime.UtcNow:yyyy-MM-dd HH:mm:ss.fff}");
                text.AppendLine($"Round trip: {client.RoundTripTime.TotalMilliseconds:0.0} ms");
                text.AppendLine($"Clock error (server minus local): {client.EstimatedClockError_ActualMinusLocal.TotalMilliseconds:0.0} ms"
                    + $" (between {client.MinimumClockError_ActualMinusLocal.TotalMilliseconds:0.0} and {client.MaximumClockError_ActualMinusLocal.TotalMilliseconds:0.0} ms)");
                textBoxResult.Text = text.ToString();
            }
            catch (Exception ex)
            {
                // This uses the raw box text rather than the trimmed host, so the message shows
                // exactly what was typed, port included.
                textBoxResult.Text = "Error querying " + textBoxServer.Text + ": " + ex.Message;
            }
        }

        private void InitializeComponent()
        {
            textBoxServer = new TextBox { Text = new SntpClient().NtpServer, Width = 220 };
            buttonQuery = new Button { Text = "Query", AutoSize = true };
            buttonQuery.Click += buttonQuery_Click;
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            top.Controls.AddRange(new Control[] { new Label { Text = "NTP server", AutoSize = true, Padding = new Padding(0, 6, 0, 0) }, textBoxServer, buttonQuery });

            textBoxResult = new TextBox { Dock = DockStyle.Fill, Multiline = true, ReadOnly = true, Font = new Font(FontFamily.GenericMonospace, 9) };

            Controls.Add(textBoxResult);
            Controls.Add(top);
            AcceptButton = buttonQuery;
            ClientSize = new Size(560, 160);
            Text = "Network time";
        }
    }
}
