/*
 * Sends text typed into the terminal control to one of two Elmo drive axes, chosen by radio
 * buttons, and prints the reply. The command runs as a job queued on the Elmo controller service.
 * Its result is written through InvokeIfRequired, because the job may run off the form's thread.
 */
using AltaNix;
using System;
using System.Windows.Forms;
using TalviRen;
using TalviRen.Hardware.Elmo;
using TalviRen.UserControls;
using FENREFEN.Services;


namespace FENREFEN.Forms
{
    public partial class ElmoTerminalForm : SingleInstanceForm
    {
        public ElmoTerminalForm()
        {
            InitializeComponent();
        }

        public void Write(string text)
        {
            terminal.Write(text);
        }

        public void WriteLine(string line)
        {
            terminal.WriteLine(line);
        }

        private void terminal_CommandEntered(object sender, CommandEnteredEventArgs e)
        {
            // Uses axis 0 unless Axis 1 is checked. The selection is read when the command is
            // entered, not when the job runs.
            int axisNum = 0;
            if (radioButtonAxis1.Checked)
            {
                axisNum = 1;
            }
            CommandEntered(axisNum, e.Command);
        }

        private void CommandEntered(int axisNum, string command)
        {
            ElmoControllerService ecs;
            // With no controller service, the command is dropped with an error line and nothing is
            // queued.
            if (!App.ElmoControllerService.Exists(out ecs))
            {
                WriteLine("ERROR: Elmo controller not active");
                return;
            }

            ecs.EnqueueCommand((axis0, axis1) =>
            {
                // Exceptions are caught inside the job and carried out in ex, so they are printed
                // in the terminal instead of escaping the queued job.
                Exception ex = null;
                string response = "";

                ElmoCommSession session = axis0;
                if (axisNum == 1)
                {
                    session = axis1;
                }
                try
                {
                    ElmoRequest[] requests = session.SendReceiveThrow(command);
                    // Only the first request's response is shown.
                    response = requests[0].ResponseAsString;
                }
                catch (Exception e)
                {
                    ex = e;
                }
                
                this.InvokeIfRequired(()=>
                {
                    if (ex != null)
                    {
                        WriteLine("ERROR: " + ex.Message);
                        WriteLine(ex.ToString());
                    }
                    else
                    {
                        WriteLine(response);
                    }
                }); 
            });
        }
    }
}
