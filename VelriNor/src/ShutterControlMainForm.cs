/*
 * Loads the saved settings, builds the controls from them, and when first shown connects to the
 * board, starts the command port and polls the board's status once a second. Commands come from
 * the buttons through Run and from the command port through ExecuteCommand; the port's callback
 * goes through Invoke, so both kinds run on the UI thread, one at a time. The controls are the
 * working copy of the settings: ReadSettings copies them into _config before each connect, save or
 * low-level page. Closing the window stops polling and the command port, then drops the board
 * link.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using NLog;
using TalviRen.Hardware.Solvavo;

namespace VelriNor
{
    /// <summary>
    /// The main window: connects to the shutter control board as VelriNor.cfg says, shows the four
    /// shutters, runs the commands of its buttons and of its command port, and edits the settings.
    /// </summary>
    public class ShutterControlMainForm : Form
    {
        /// <summary>
        /// Only ExecuteCommand writes to this log, and only for commands that throw.
        /// </summary>
        private readonly Logger _log = LogManager.GetCurrentClassLogger();
        private readonly ShutterConfig _config = new ShutterConfig();
        /// <summary>
        /// One controller shared by this window and every form it opens, so they all act on the
        /// same link.
        /// </summary>
        private readonly ShutterController _shutter = new ShutterController();
        private readonly AppTcpServer _server;
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so UpdateStatus can set controls directly.
        /// </summary>
        private readonly Timer _pollTimer = new Timer { Interval = 1000 };

        private RadioButton radioSerial, radioTcp;
        private TextBox textBoxComPort, textBoxTcpAddress, textBoxDirectComPort, textBoxOutput;
        private NumericUpDown numericTcpPort;
        private CheckBox checkBoxAdvanced, checkBoxDirect, checkBoxExternal;
        private ComboBox comboBoxShutter;
        private Label labelState;
        private ucScopeShutterStatus shutterStatus;

        public ShutterControlMainForm()
        {
            Text = "VelriNor shutter control";
            ClientSize = new Size(720, 560);
            // Loaded before any control is built, because the controls take their first values
            // from it.
            _config.Load();
            // Invoke blocks the server's caller until ExecuteCommand returns on the UI thread. It
            // needs the window handle, and the server is only started from Shown, once the handle
            // exists.
            _server = new AppTcpServer(command => (string)Invoke(new Func<string>(() => ExecuteCommand(command))));

            shutterStatus = this.Add(new ucScopeShutterStatus { Dock = DockStyle.Left, Width = 260 });
            FlowLayoutPanel column = this.AddColumn();
            // Changes the column's z-order, which decides how docked controls share the window's
            // space.
            column.BringToFront();

            FlowLayoutPanel row = column.AddRow();
            radioSerial = row.Add(new RadioButton { Text = "Serial", AutoSize = true, Checked = !_config.UseTcp });
            textBoxComPort = row.Add(new TextBox { Text = _config.ComPort, Width = 80 });
            radioTcp = row.Add(new RadioButton { Text = "TCP", AutoSize = true, Checked = _config.UseTcp });
            textBoxTcpAddress = row.Add(new TextBox { Text = _config.TcpAddress, Width = 110 });
            numericTcpPort = row.AddNumber(1, 65535, _config.TcpPort);
            row = column.AddRow();
            row.AddButton("Connect", (s, e) => Connect());
            // Refreshes at once so the label shows the loss of the link without waiting for the
            // next tick.
            row.AddButton("Disconnect", (s, e) => { _shutter.Disconnect(); UpdateStatus(); });
            labelState = row.AddLabel("Not connected");

            row = column.AddRow();
            // These go through ExecuteCommand, so they give the same "number text" replies as the
            // command port.
            row.AddButton("Open all", (s, e) => Run("open"));
            row.AddButton("Close all", (s, e) => Run("close"));
            row.AddButton("Stop all", (s, e) => Run("stop"));
            row = column.AddRow();
            row.AddButton("Reset faults", (s, e) => Run("reset"));
            row.AddButton("Restore defaults", (s, e) => Run("defaults"));
            row.AddButton("Versions", (s, e) => Run("versions"));

            row = column.AddRow();
            comboBoxShutter = row.AddShutterChoice();
            // Per-shutter commands skip ExecuteCommand. They get no connection check here and no
            // status refresh afterwards.
            row.AddButton("Open", (s, e) => RunOnShutter(_shutter.MCOpen));
            row.AddButton("Close", (s, e) => RunOnShutter(_shutter.MCClose));
            row.AddButton("Stop", (s, e) => RunOnShutter(_shutter.MCStop));
            row.AddButton("Reset", (s, e) => RunOnShutter(_shutter.MCResetFault));

            row = column.AddRow();
            row.AddButton("Low-level control...", (s, e) => ShowLowLevelControl());
            // These forms open modeless, owned by this window, and drive the shared controller.
            row.AddButton("Demo mode...", (s, e) => new DemoModeForm(_shutter).Show(this));
            row.AddButton("Set limits...", (s, e) => new SetLimitsForm(_shutter).Show(this));

            checkBoxAdvanced = column.Add(new CheckBox { Text = "Low-level page: show advanced controls", AutoSize = true, Checked = _config.LowLevelShowAdvancedControls });
            row = column.AddRow();
            checkBoxDirect = row.Add(new CheckBox { Text = "Low-level page: connect directly to the AUX bus on", AutoSize = true, Checked = _config.LowLevelConnectDirectlyToAuxBus });
            textBoxDirectComPort = row.Add(new TextBox { Text = _config.AuxBusDirectComPort, Width = 80 });
            checkBoxExternal = column.Add(new CheckBox { Text = "Allow other computers to send commands (port " + AppTcpClient.Port + ")", AutoSize = true, Checked = _config.AllowExternalNetworkConnections });
            column.AddButton("Save settings", (s, e) => SaveSettings());

            textBoxOutput = column.Add(new TextBox { Multiline = true, ReadOnly = true, ScrollBars = ScrollBars.Vertical, Size = new Size(440, 120) });

            _pollTimer.Tick += (s, e) => UpdateStatus();
            Shown += (s, e) => { Connect(); StartServer(); _pollTimer.Start(); };
            // The timer and the command port stop before the disconnect, so no new command or poll
            // starts on a closing link.
            FormClosing += (s, e) => { _pollTimer.Stop(); _server.Stop(); _shutter.Disconnect(); };
        }

        /// <summary>
        /// Runs one command of the window or of the command port; returns "number text", the
        /// number 0 for done and -1 for a failure ("status" returns the overall state's number).
        /// </summary>
        public string ExecuteCommand(string command)
        {
            // Checked first, so even "status" and "versions" reply -1 while there is no link.
            if (!_shutter.IsConnected)
                return "-1 Not connected to the shutter control board";
            try
            {
                // Trim and lower case let "Open\r\n" match "open". Replies still echo the command
                // as it was received.
                switch (command.Trim().ToLowerInvariant())
                {
                    case "open": _shutter.OpenAll(); break;
                    case "close": _shutter.CloseAll(); break;
                    case "stop": _shutter.StopAll(); break;
                    case "reset": _shutter.ResetFaults(); break;
                    case "defaults": _shutter.RestoreDefaults(); break;
                    case "status":
                        ShutterOverallState state = _shutter.GetOverallShutterState();
                        // The reply is the enum's numeric value followed by its name, for example
                        // "2 X" for a member X with value 2.
                        return (int)state + " " + state;
                    case "versions":
                        string versions = "Control board " + _shutter.GetVersion();
                        // Enum.GetValues lists the addresses in order of their underlying values.
                        // Each gets its version bytes in hex after the board's version, separated
                        // by ", ".
                        foreach (ShutterAddress address in Enum.GetValues(typeof(ShutterAddress)))
                            versions += ", " + address + " " + TalviRen.StringUtil.ToHexString(_shutter.MCGetVersion(address));
                        return "0 " + versions;
                    default:
                        return "-1 Unknown command: " + command;
                }
                return "0 " + command + " sent";
            }
            catch (Exception ex)
            {
                // Any failure, including one from "status" or "versions", is logged with the
                // command and turned into a -1 reply carrying the exception message.
                _log.Warn(ex, "Command " + command);
                return "-1 " + ex.Message;
            }
        }

        private void Run(string command)
        {
            // Replaces the output, then refreshes the labels so the command's effect shows at
            // once.
            textBoxOutput.Text = ExecuteCommand(command);
            UpdateStatus();
        }

        private void RunOnShutter(Func<ShutterAddress, byte[]> command)
        {
            textBoxOutput.ShowReply(comboBoxShutter, command);
        }

        private void Connect()
        {
            // Connect uses the settings as they stand in the controls, even unsaved ones.
            ReadSettings();
            try
            {
                // Drops any existing link first, so pressing Connect again reconnects, possibly
                // over another medium.
                _shutter.Disconnect();
                if (_config.UseTcp)
                    _shutter.ConnectTcp(_config.TcpAddress, _config.TcpPort);
                else
                    _shutter.ConnectSerial(_config.ComPort);
                textBoxOutput.Text = "Connected";
            }
            catch (Exception ex)
            {
                textBoxOutput.Text = "Could not connect: " + ex.Message;
            }
            // Runs after both success and failure, so the labels always match the link as it is
            // after the attempt.
            UpdateStatus();
        }

        private void StartServer()
        {
            try
            {
                // The flag decides whether other computers may connect. A start failure is
                // appended to the output, and the window keeps working without the command port.
                _server.Start(_config.AllowExternalNetworkConnections);
            }
            catch (Exception ex)
            {
                textBoxOutput.AppendText(Environment.NewLine + "Command port " + AppTcpClient.Port + ": " + ex.Message);
            }
        }

        /// <summary>
        /// Reads the status from the board and shows it.
        /// </summary>
        private void UpdateStatus()
        {
            // Without a link no board call is made, and all four shutters show Unknown.
            if (!_shutter.IsConnected)
            {
                labelState.Text = "Not connected";
                ShowShutterStates(ShutterState.Unknown, ShutterState.Unknown, ShutterState.Unknown, ShutterState.Unknown);
                return;
            }
            try
            {
                labelState.Text = _shutter.GetOverallShutterState().ToString();
                // Shutter entries 0 to 3 map in order to the four status slots. Any exception
                // while reading marks all four as communication errors and puts the message in the
                // label.
                ShowShutterStates(ToShutterState(_shutter.Shutter[0]), ToShutterState(_shutter.Shutter[1]), ToShutterState(_shutter.Shutter[2]), ToShutterState(_shutter.Shutter[3]));
            }
            catch (Exception ex)
            {
                labelState.Text = ex.Message;
                ShowShutterStates(ShutterState.ErrorComm, ShutterState.ErrorComm, ShutterState.ErrorComm, ShutterState.ErrorComm);
            }
        }

        private void ShowShutterStates(ShutterState shutter1, ShutterState shutter2, ShutterState shutter3, ShutterState shutter4)
        {
            shutterStatus.Shutter1State = shutter1;
            shutterStatus.Shutter2State = shutter2;
            shutterStatus.Shutter3State = shutter3;
            shutterStatus.Shutter4State = shutter4;
        }

        /// <summary>
        /// The three motor and timeout errors collapse into one display state. Any value not listed
        /// shows as Unknown.
        /// </summary>
        internal static ShutterState ToShutterState(ShutterSingleState state)
        {
            switch (state)
            {
                case ShutterSingleState.Open: return ShutterState.Open;
                case ShutterSingleState.Closed: return ShutterState.Closed;
                case ShutterSingleState.Opening: return ShutterState.Opening;
                case ShutterSingleState.Closing: return ShutterState.Closing;
                case ShutterSingleState.InBetween: return ShutterState.InBetween;
                case ShutterSingleState.ErrorComm: return ShutterState.ErrorComm;
                case ShutterSingleState.ErrorInvalidSwitchState: return ShutterState.ErrorInvalidSwitchState;
                case ShutterSingleState.Error:
                case ShutterSingleState.ErrorMotorFault:
                case ShutterSingleState.ErrorTimeoutFindingSwitch: return ShutterState.ErrorMotorOrTimeout;
                default: return ShutterState.Unknown;
            }
        }

        /// <summary>
        /// Only fills _config in memory. Nothing reaches the file until SaveSettings calls Save.
        /// </summary>
        private void ReadSettings()
        {
            _config.UseTcp = radioTcp.Checked;
            _config.ComPort = textBoxComPort.Text;
            _config.TcpAddress = textBoxTcpAddress.Text;
            _config.TcpPort = (int)numericTcpPort.Value;
            _config.LowLevelShowAdvancedControls = checkBoxAdvanced.Checked;
            _config.LowLevelConnectDirectlyToAuxBus = checkBoxDirect.Checked;
            _config.AuxBusDirectComPort = textBoxDirectComPort.Text;
            _config.AllowExternalNetworkConnections = checkBoxExternal.Checked;
        }

        private void SaveSettings()
        {
            // Captured before ReadSettings overwrites it. For example, false before and true after
            // stops the server and starts it again with external connections allowed. Changes to
            // the port or address are not applied here; they take effect on the next Connect.
            bool wasExternal = _config.AllowExternalNetworkConnections;
            ReadSettings();
            _config.Save();
            textBoxOutput.Text = "Settings saved to " + _config.FilePath;
            if (wasExternal != _config.AllowExternalNetworkConnections)
            {
                _server.Stop();
                StartServer();
            }
        }

        /// <summary>
        /// Opens the low-level page, over a direct link to the motor boards' AUX bus when the
        /// settings ask for it; that link closes with the page.
        /// </summary>
        private void ShowLowLevelControl()
        {
            ReadSettings();
            try
            {
                // The direct AUX-bus link opens only when the checkbox asks for it. If opening
                // fails, it is closed again, the error is shown, and no page opens.
                if (_config.LowLevelConnectDirectlyToAuxBus)
                    _shutter.MCConnectDirect(_config.AuxBusDirectComPort);
            }
            catch (Exception ex)
            {
                _shutter.MCDisconnect();
                textBoxOutput.Text = "Could not open " + _config.AuxBusDirectComPort + ": " + ex.Message;
                return;
            }
            // The advanced-controls flag is taken when the page opens. Closing the page calls
            // MCDisconnect whether or not a direct link was opened.
            var form = new LowLevelControlForm(_shutter) { ShowAdvancedControls = _config.LowLevelShowAdvancedControls };
            form.FormClosed += (s, e) => _shutter.MCDisconnect();
            form.Show(this);
        }
    }
}
