/*
 * Connects a text terminal control to the ACR controller service. A timer polls the service and
 * writes any received text into the terminal, and each command typed in is queued for the
 * controller. Both paths first check that the service exists and is connected.
 */
using FENREFEN.Services;
using TalviRen.UserControls;
using System;
using System.Windows.Forms;

namespace FENREFEN.GUI.Forms
{
    public partial class AcrTerminalForm : AltaNix.SingleInstanceForm
    {
        public AcrTerminalForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Runs on a WinForms timer at its default interval, since the designer sets none, and does
        /// nothing while the controller is absent or offline.
        /// </summary>
        private void timerRefresh_Tick(object sender, EventArgs e)
        {
            if (!App.AcrControllerService.Exists(out var acrControllerService))
                return;

            if (!acrControllerService.IsConnected)
                return;

            var receivedText = acrControllerService.GetReceivedText();

            ucTextTerminal.Write(receivedText);
        }

        private void ucTextTerminal_CommandEntered(object sender, CommandEnteredEventArgs e)
        {
            if (!App.AcrControllerService.Exists(out var acrControllerService) || (!acrControllerService.IsConnected))
            {
                ucTextTerminal.WriteLine("Controller is offline");
                return;
            }

            acrControllerService.EnqueueCommand(
                acrController => acrController.WriteLine(e.Command));
        }
    }
}
