using System;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;

namespace TalviRen.UserControls
{
    /// <summary>
    /// This control lets users compose new SOLVAVO packets for testing.
    /// </summary>
    public partial class ucSolvavoPacketBuilder : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ucSolvavoPacketBuilder"/> class.
        /// </summary>
        public ucSolvavoPacketBuilder()
        {
            InitializeComponent();
            // Must run after InitializeComponent, because it fills combo boxes that
            // InitializeComponent creates.
            PopulateComboBoxes();
        }

        /// <summary>
        /// Occurs when the user clicks the Build button and a new packet has been built.
        /// </summary>
        public event EventHandler BuildButtonClick;

        /// <summary>
        /// Occurs when the user clicks the Send button and a new packet has been built and needs to be sent.
        /// </summary>
        public event EventHandler SendButtonClick;

        /// <summary>
        /// Gets or sets a value indicating whether the 'create and send' button is enabled.
        /// </summary>
        /// <value>
        /// <c>true</c> if [create and send button enabled]; otherwise, <c>false</c>.
        /// </value>
        public bool SendButtonEnabled
        {
            get
            {
                return this.buttonBuildAndSendPacket.Enabled;
            }
            set
            {
                this.buttonBuildAndSendPacket.Enabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a string that represents the contents of the final packet.
        /// </summary>
        /// <value>
        /// The textual representation of the packet we build.
        /// </value>
        public string PacketHexBytes
        {
            get
            {
                return this.textBoxPacketBytes.Text;
            }
            set
            {
                this.textBoxPacketBytes.Text = value;
            }
        }

        /// <summary>
        /// Populates the combo boxes.
        /// </summary>
        private void PopulateComboBoxes()
        {
            // Stick all the known address and command enums into the combo boxes
            var addresses = typeof(SolvavoAddress);
            // Sender and receiver get the same list, so any address can be picked on either side,
            // including the same one twice.
            foreach (var a in Enum.GetValues(addresses))
            {
                this.comboBoxSenderAddress.Items.Add(a);
                this.comboBoxReceiverAddress.Items.Add(a);
            }

            // Default selection is a packet from the computer to DeltaT; it must be a value of the
            // enum or SelectedItem is left unchanged.
            this.comboBoxSenderAddress.SelectedItem = SolvavoAddress.Computer;
            this.comboBoxReceiverAddress.SelectedItem = SolvavoAddress.DeltaT;

            var commands = typeof(SolvavoCommand);
            foreach (var c in Enum.GetValues(commands))
            {
                this.comboBoxCommand.Items.Add(c);
            }

            // GET_VERSION is the starting command, so Build works at once without the user picking
            // anything.
            this.comboBoxCommand.SelectedItem = SolvavoCommand.GET_VERSION;
        }

        /// <summary>
        /// Builds the packet from the user's input. Returns true if the packet is built and displayed.
        /// </summary>
        private bool BuildPacket()
        {
            byte[] dataBytes;
            // Empty or all-whitespace data text means a packet with no data bytes, not a parse
            // error.
            if (this.textBoxDataHexBytes.Text.Trim().Length == 0)
            {
                dataBytes = new byte[0];
            }
            else
            {
                try
                {
                    // Any exception from the hex parse is shown to the user and the build stops,
                    // so the events never fire with stale bytes.
                    dataBytes = StringUtil.HexStringToBytes(this.textBoxDataHexBytes.Text);
                }
                catch (Exception exc)
                {
                    GuiUtil.ErrorDialog("Invalid data bytes: " + exc.Message, "Invalid input");
                    return false;
                }
            }
            
            // The casts assume each combo box still holds an enum item; the lists are drop-down
            // only, so free text cannot be typed in.
            SolvavoPacket packet = new SolvavoPacket(
                (SolvavoAddress)this.comboBoxSenderAddress.SelectedItem,
                (SolvavoAddress)this.comboBoxReceiverAddress.SelectedItem,
                (SolvavoCommand)this.comboBoxCommand.SelectedItem,
                dataBytes);

            // Display the string bytes for the complete packet
            this.textBoxPacketBytes.Text = StringUtil.ToHexString(packet.ToBytes());
            return true;
        }

        /// <summary>
        /// Handles the Click event of the buttonBuildPacket control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ButtonBuildPacket_Click(object sender, EventArgs e)
        {
            // BuildButtonClick fires only after a packet was built and shown, so handlers can read
            // PacketHexBytes straight away.
            if (this.BuildPacket())
            {
                // Copying the handler to a local first keeps it from becoming null between the
                // check and the call.
                EventHandler handler = this.BuildButtonClick;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
        }

        /// <summary>
        /// Handles the Click event of the buttonBuildAndSendPacket control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
        private void ButtonBuildAndSendPacket_Click(object sender, EventArgs e)
        {
            // Send also builds first; if the data bytes are bad, no send event fires and
            // subscribers never see an invalid packet.
            if (this.BuildPacket())
            {
                EventHandler handler = this.SendButtonClick;
                if (handler != null)
                {
                    handler(this, e);
                }
            }
        }
        /// <summary>
        /// Handles the click event for the Parse button - parses the textbox and interprets a new packet.
        /// </summary>
        private void ButtonParsePacket_Click(object sender, EventArgs e)
        {
            // Parse the hex text field
            byte[] packetBytes;
            try
            {
                // Parsing runs in two stages so hex text errors and packet structure errors give
                // different messages.
                packetBytes = StringUtil.HexStringToBytes(this.textBoxPacketBytes.Text);
            }
            catch (Exception exc)
            {
                GuiUtil.ErrorDialog("Bad input: " + exc.Message);
                return;
            }

            SolvavoPacket packet;
            try
            {
                // Turn those bytes into a data packet
                packet = SolvavoPacket.FromBytes(packetBytes);
            }
            catch (Exception exc)
            {
                GuiUtil.ErrorDialog("Bad packet format: " + exc.Message);
                return;
            }

            // If we get here, we have a real packet! Display its contents.
            this.comboBoxSenderAddress.SelectedItem = packet.SourceAddress;
            // Parsing fills the same fields Build reads, so Parse followed by Build should
            // round-trip the packet.
            this.comboBoxReceiverAddress.SelectedItem = packet.ReceiverAddress;
            this.comboBoxCommand.SelectedItem = packet.Command;
            this.textBoxDataHexBytes.Text = StringUtil.ToHexString(packet.DataBytes);
        }

        /// <summary>
        /// Handles the text change notification for the packet textbox and enables/disables the parse button.
        /// </summary>
        private void TextBoxPacketBytes_TextChanged(object sender, EventArgs e)
        {
            // Parse is only enabled when the packet box holds text other than whitespace; the
            // designer's sample text keeps it enabled at start.
            this.buttonParsePacket.Enabled = this.textBoxPacketBytes.Text.Trim().Length > 0;
        }
    }
}
