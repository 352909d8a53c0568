/*
 * Gives buttons for a WelteRiaBaseControllerClient to read and write its programmed MAC address as
 * hex, lock or unlock its hardware settings, and query the lock state. Each button calls one
 * controller method directly on the UI thread and shows the result or error in a message box.
 * Setting the address writes six bytes, then reads them back so the user sees what the controller
 * reports. The form does not check the lock state before writing.
 */
using System;
using System.Windows.Forms;
using TalviRen;
using TalviRen.Hardware.Solvavo;

namespace AltaNix.Forms
{
    public partial class WelteRiaBaseControllerSetMacAddressForm : Form
    {
        private TextBox textBoxMacAddress;
        private Button buttonUnlock;
        private Button buttonGetMac;
        private Label label1;
        private Button buttonSetMac;
        private Button buttonLock;
        private Button buttonGetLock;

        /// <summary>
        /// Handlers use whatever client this holds at click time.
        /// </summary>
        public WelteRiaBaseControllerClient Controller { get; set; }

        public WelteRiaBaseControllerSetMacAddressForm(WelteRiaBaseControllerClient controller)
        {
            InitializeComponent();
            Controller = controller;
        }

        private void buttonGetMac_Click(object sender, EventArgs e)
        {
            var bytes = Controller.GetProgrammedMacAddress();
            // The bytes are shown as hex, so the same text can be edited and sent back with Set.
            textBoxMacAddress.Text = StringUtil.ToHexString(bytes); 
        }

        private void buttonSetMac_Click(object sender, EventArgs e)
        {
            byte[] bytes;
            try
            {
                // Any parse failure gives the same generic message, and the exception detail is
                // dropped.
                bytes = StringUtil.HexStringToBytes(textBoxMacAddress.Text);
            }
            catch
            {
                MessageBox.Show("Unable to parse MAC address hex string");
                return;
            }

            // Exactly six bytes are required. Both shorter and longer input are rejected before
            // anything is sent.
            if(bytes.Length != 6)
            {
                MessageBox.Show($"MAC address must have 6 values; only found {bytes.Length}");
                return;
            }
            try
            {
                Controller.SetProgrammedMacAddress(bytes);
                // Reading back after writing shows the stored value rather than echoing the typed
                // text.
                var bytesRead = Controller.GetProgrammedMacAddress();
                var hex = StringUtil.ToHexString(bytesRead);
                MessageBox.Show("MAC address set to " + hex);
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        private void buttonUnlock_Click(object sender, EventArgs e)
        {
            try
            {
                // A failure is only reported; the form keeps no lock state of its own.
                Controller.UnlockHardwareSettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        private void buttonLock_Click(object sender, EventArgs e)
        {
            try
            {
                // As with unlocking, errors are reported and nothing else changes.
                Controller.LockHardwareSettings();
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }

        private void buttonGetLock_Click(object sender, EventArgs e)
        {
            try
            {
                var status = Controller.GetHardwareLockStatus();
                // Only 0 counts as unlocked; any other value reads as locked. The raw value is
                // shown too, as in "Lock status: 1 (locked)".
                var statusString = status == 0 ? "unlocked" : "locked";
                MessageBox.Show($"Lock status: {status} ({statusString})");
            }
            catch (Exception ex)
            {
                MessageBox.Show("Error: " + ex.Message);
            }
        }
    }
}
