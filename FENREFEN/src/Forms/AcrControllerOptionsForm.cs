/*
 * Keeps three option flags of an ACR controller service and three check boxes in step. Setting Acr
 * copies the service's flags into the boxes. Any box's CheckedChanged handler then writes the
 * state of all three boxes back into the service.
 */
using FENREFEN.Devices;
using FENREFEN.Services;
using AltaNix;
using System;
using System.Windows.Forms;
using ZedGraph;

namespace FENREFEN.Forms
{
    public partial class AcrControllerOptionsForm : SingleInstanceForm
    {
        private AcrControllerService _acr;
        /// <summary>
        /// Cleared while ControllerToGui sets the boxes. Setting the first box raises
        /// CheckedChanged, which writes all three boxes back, so without this flag the other two
        /// boxes' stale states would overwrite the service's values before they were read.
        /// </summary>
        private bool _checkChangedEnabled = true;

        public AcrControllerOptionsForm()
        {
            InitializeComponent();
        }

        internal AcrControllerService Acr
        {
            get { return _acr; }
            set
            {
                _acr = value;
                ControllerToGui();
            }
        }

        private void GuiToController()
        {
            if (Acr == null)
            {
                return;
            }
            Acr.UseBinaryCommands = checkBoxUseBinaryJogCommands.Checked;
            Acr.UseJogInc = checkBoxUseJogInc.Checked;
            Acr.AlwaysSendAccelerations = checkBoxAlwaysSetAccelDecel.Checked;
        }

        private void ControllerToGui()
        {
            if (Acr == null)
            {
                return;
            }

            _checkChangedEnabled = false;
            try
            {
                checkBoxUseBinaryJogCommands.Checked = Acr.UseBinaryCommands;
                checkBoxUseJogInc.Checked = Acr.UseJogInc;
                checkBoxAlwaysSetAccelDecel.Checked = Acr.AlwaysSendAccelerations;
            }
            finally
            {
                // The finally block restores the flag even if a property throws, so later user
                // clicks still reach the service.
                _checkChangedEnabled = true;
            }
        }

        private void checkBox_CheckedChanged(object sender, EventArgs e)
        {
            if (!_checkChangedEnabled)
            {
                return;
            }

            GuiToController();
        }
    }
}
