/*
 * Drives the VelriNor shutter controller through its Windows Forms windows, its command port and
 * its executable. The AUX bus is served by a separate helper process on the loopback address.
 * Tests that need no boards write their own VelriNor.cfg. The device tests share one helper per
 * test class through an xUnit class fixture and write its port into the config. Forms run on the
 * test's own thread, so every wait pumps the message loop with Application.DoEvents. Controls are
 * found by their visible text anywhere in the control tree.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using TalviRen.Hardware.Solvavo;
using VelriNor;
using Xunit;
using static Tests.VelriNor.VelriNorTests;

namespace Tests.VelriNor
{
	/// <summary>
	/// Starts the AUX-bus stand-in (stubs/WelteRiaAux) with its shutter boards on 127.0.0.1.
	/// </summary>
	public sealed class AuxStandIn : IDisposable
	{
		/// <summary>
		/// The helper process, kept so that Dispose can end it.
		/// </summary>
		private readonly Process _process;
		/// <summary>
		/// The free loopback port the helper listens on, read by the device tests for their config.
		/// </summary>
		public readonly int Port;

		public AuxStandIn()
		{
			// Binding to port 0 lets the system pick a free port. The listener is stopped at once
			// so the helper can take that port.
			var probe = new TcpListener(IPAddress.Loopback, 0);
			probe.Start();
			Port = ((IPEndPoint)probe.LocalEndpoint).Port;
			probe.Stop();
			string dir = AppDomain.CurrentDomain.BaseDirectory;
			// Walks up from the test binaries' folder until it reaches one that holds
			// stubs/WelteRiaAux.
			while (!Directory.Exists(Path.Combine(dir, "stubs", "WelteRiaAux")))
				dir = Path.GetDirectoryName(dir);
			string exe = Path.Combine(dir, "stubs", "WelteRiaAux", "bin", "Debug", "net48", "WelteRiaAuxStandIn.exe");
			// Runs the helper under mono with the port as its only argument. Output is redirected
			// so the next line can wait on it.
			_process = Process.Start(new ProcessStartInfo("mono", "\"" + exe + "\" " + Port) { UseShellExecute = false, RedirectStandardOutput = true });
			// Blocks until the helper prints its first line, so no test connects before it
			// listens.
			_process.StandardOutput.ReadLine(); // listening
		}

		public void Dispose()
		{
			// Ends the helper once every test of the class is done.
			_process.Kill();
		}
	}

	/// <summary>
	/// VelriNor's jobs through its windows. VelriNor.cfg (in the ZenbeTro documents folder) is
	/// pointed at this machine for each test and put back afterwards.
	/// </summary>
	public class VelriNorTests
	{
		/// <summary>
		/// Shared by every test here. WithConfig replaces its text for one test and puts the
		/// earlier text back.
		/// </summary>
		private static readonly string ConfigFile = Path.Combine(global::TalviRen.Paths.ZenbeTroHomeDir, "VelriNor.cfg");

		[Fact]
		public void SettingsEditedInTheWindowAreSavedAndReadBack()
		{
			WithConfig("UseTcp=false\nComPort=/dev/null-none\nTcpAddress=127.0.0.2\nTcpPort=1\n", () =>
			{
				var form = Show(new ShutterControlMainForm());
				Find<RadioButton>(form, c => c.Text == "TCP").Checked = true;
				Find<TextBox>(form, c => c.Text == "127.0.0.2").Text = "127.0.0.1";
				Find<CheckBox>(form, c => c.Text.StartsWith("Allow other computers")).Checked = true;
				Find<CheckBox>(form, c => c.Text.Contains("advanced")).Checked = true;
				// Only the save button writes the file, and the second form must then show the
				// changed values.
				Click(form, "Save settings");
				form.Close();

				using (var again = new ShutterControlMainForm())
				{
					// The new form is never shown, so the saved values must already be loaded when
					// its constructor returns.
					Assert.True(Find<RadioButton>(again, c => c.Text == "TCP").Checked);
					Assert.NotNull(Find<TextBox>(again, c => c.Text == "127.0.0.1"));
					Assert.True(Find<CheckBox>(again, c => c.Text.StartsWith("Allow other computers")).Checked);
					Assert.True(Find<CheckBox>(again, c => c.Text.Contains("advanced")).Checked);
				}
			});
		}

		[Fact]
		public void CommandPortAnswersFailureWhileTheBoardIsNotConnected()
		{
			// Nothing is expected to answer on port 1, so the command port reports −1.
			WithConfig("UseTcp=true\nTcpAddress=127.0.0.1\nTcpPort=1\n", () =>
			{
				var form = Show(new ShutterControlMainForm());
				int result = Send("open");
				form.Close();
				Assert.Equal(-1, result);
			});
		}

		/// <summary>
		/// VelriNor.exe itself: a second start tells the running copy to come to the front and ends.
		/// </summary>
		[Fact]
		public void SecondStartLeavesTheFirstRunningAndEnds()
		{
			// A private temporary folder passed as TMPDIR keeps this test's single-instance lock
			// file apart from any other copy.
			string tmp = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(tmp);
			Func<Process> start = () =>
			{
				var info = new ProcessStartInfo("mono", "\"" + typeof(ShutterControlMainForm).Assembly.Location + "\"") { UseShellExecute = false };
				info.EnvironmentVariables["TMPDIR"] = tmp;
				return Process.Start(info);
			};
			Process first = start(), second = null;
			try
			{
				// Sending status with a 30 s timeout doubles as waiting until the first copy is
				// up.
				AppTcpClient.SendCommand("status", 30000); // answers once the first copy's window runs
				second = start();
				// The second copy must end by itself with code 0, leave the first running and have
				// written a show request into the lock file.
				Assert.True(second.WaitForExit(30000));
				Assert.Equal(0, second.ExitCode);
				Assert.False(first.HasExited);
				Assert.Contains("show", File.ReadAllText(Path.Combine(tmp, "VelriNorSingleInstanceMutex.lock")));
			}
			finally
			{
				// Both copies are killed whatever the outcome, so no process outlives the test.
				first.Kill();
				if (second != null && !second.HasExited)
					second.Kill();
			}
		}

		/// <summary>
		/// Sends a command as "VelriNor.exe command" does, keeping the window answering meanwhile.
		/// </summary>
		internal static int Send(string command)
		{
			// The value −2 remains if the sending thread never stores a result.
			int result = -2;
			var sender = new System.Threading.Thread(() => result = AppTcpClient.SendCommand(command, 5000));
			sender.Start();
			// The form that answers the command lives on this thread, so its messages are pumped
			// until the sender ends, at most 5 s later.
			while (sender.IsAlive)
				Application.DoEvents();
			return result;
		}

		internal static void WaitFor(Func<bool> done)
		{
			// Polls every 50 ms, pumps messages between checks and fails the test after 60 s.
			var giveUp = DateTime.Now.AddSeconds(60);
			while (!done())
			{
				Assert.True(DateTime.Now < giveUp, "timed out");
				Application.DoEvents();
				System.Threading.Thread.Sleep(50);
			}
		}

		internal static void WithConfig(string text, Action test)
		{
			// null records that no file existed, so cleanup deletes the file instead of writing it
			// back.
			string saved = File.Exists(ConfigFile) ? File.ReadAllText(ConfigFile) : null;
			Directory.CreateDirectory(Path.GetDirectoryName(ConfigFile));
			File.WriteAllText(ConfigFile, text);
			try
			{
				test();
			}
			finally
			{
				if (saved == null)
					File.Delete(ConfigFile);
				else
					File.WriteAllText(ConfigFile, saved);
			}
		}

		internal static T Show<T>(T form) where T : Form
		{
			// DoEvents lets the form handle the messages raised by showing it before the test
			// touches its controls.
			form.Show();
			Application.DoEvents();
			return form;
		}

		internal static void Click(Control parent, string text)
		{
			// Find returns null when no button has that text, and the click then throws.
			Find<Button>(parent, b => b.Text == text).PerformClick();
			Application.DoEvents();
		}

		/// <summary>
		/// Clicks a command button of the window until the board takes the command: a reply lost on
		/// a busy machine ("-1 ...") is sent again, at most three times.
		/// </summary>
		internal static void ClickCommand(Form form, string text)
		{
			// The first multiline text box is taken as the command output.
			var output = Find<TextBox>(form, c => c.Multiline);
			// After three replies that start with −1 the loop returns without failing, and the
			// caller's WaitFor then times out.
			for (int i = 0; i < 3; i++)
			{
				Click(form, text);
				if (!output.Text.StartsWith("-1"))
					return;
			}
		}

		internal static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			// Returns the first match in tree order, or null when nothing matches.
			return AllControls(parent).OfType<T>().FirstOrDefault(match);
		}

		private static Control[] AllControls(Control parent)
		{
			// Depth first: each control comes before its own children, then its next sibling.
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
		}
	}

	/// <summary>
	/// The jobs that run against the shutter boards of the AUX-bus stand-in.
	/// </summary>
	public class VelriNorDeviceTests : IClassFixture<AuxStandIn>
	{
		private readonly string _standInConfig;
		private readonly int _port;

		/// <summary>
		/// xUnit builds one AuxStandIn for the whole class and passes it to each test's
		/// constructor. The config points VelriNor at its port.
		/// </summary>
		public VelriNorDeviceTests(AuxStandIn standIn)
		{
			_port = standIn.Port;
			_standInConfig = "UseTcp=true\nTcpAddress=127.0.0.1\nTcpPort=" + standIn.Port + "\n";
		}

		[Fact]
		public void MainWindowOpensAndClosesTheShutters()
		{
			WithConfig(_standInConfig, () =>
			{
				var form = Show(new ShutterControlMainForm());
				// The first ucScopeShutterStatus in the window reports each shutter's state.
				var ring = Find<ucScopeShutterStatus>(form, c => true);
				try
				{
					ClickCommand(form, "Open all");
					// Waits for shutters 1 and 4 to open and for a label reading "Open".
					WaitFor(() => ring.Shutter1State == ShutterState.Open && ring.Shutter4State == ShutterState.Open && Find<Label>(form, c => c.Text == "Open") != null);
					ClickCommand(form, "Close all");
					WaitFor(() => ring.Shutter1State == ShutterState.Closed && ring.Shutter4State == ShutterState.Closed);

					// Only shutter 3 is selected, and shutter 2 staying closed shows that the
					// single Open acts on the selected shutter alone.
					Find<ComboBox>(form, c => true).SelectedItem = ShutterAddress.Shutter3;
					Click(form, "Open");
					WaitFor(() => ring.Shutter3State == ShutterState.Open);
					Assert.Equal(ShutterState.Closed, ring.Shutter2State);
					Click(form, "Versions");
					// The version reply is written to the multiline output box.
					Assert.StartsWith("0 Control board", Find<TextBox>(form, c => c.Multiline).Text);
				}
				finally
				{
					form.Close();
				}
			});
		}

		[Fact]
		public void CommandLineCommandsRunInTheRunningWindow()
		{
			WithConfig(_standInConfig, () =>
			{
				var form = Show(new ShutterControlMainForm());
				try
				{
					// 0 means the command was taken. Status answers with the overall state's
					// integer value, and an unknown command gives −1.
					Assert.Equal(0, Send("open"));
					WaitFor(() => Send("status") == (int)ShutterOverallState.Open);
					Assert.Equal(0, Send("close"));
					WaitFor(() => Send("status") == (int)ShutterOverallState.Closed);
					Assert.Equal(-1, Send("fly"));
				}
				finally
				{
					form.Close();
				}
			});
		}

		[Fact]
		public void FormsOfFenrefensMirrorCoverTabDriveTheShutterBoards()
		{
			// Uses a ShutterController of its own over TCP, without the main window or
			// VelriNor.cfg.
			var shutter = new ShutterController();
			shutter.ConnectTcp("127.0.0.1", _port);
			try
			{
				var lowLevel = Show(new LowLevelControlForm(shutter));
				Click(lowLevel, "Open");
				// Status is clicked on each poll so that a fresh state can reach Shutter[0].
				WaitFor(() => { Click(lowLevel, "Status"); return shutter.Shutter[0] == ShutterSingleState.Open; });
				Assert.Contains("Lim: STATUS_OPEN", Find<TextBox>(lowLevel, c => c.Multiline).Text);
				lowLevel.Close();

				var limits = Show(new SetLimitsForm(shutter));
				Find<NumericUpDown>(limits, c => true).Value = 1234;
				Click(limits, "Set as open limit");
				WaitFor(() => Find<Label>(limits, c => c.Text.Contains("open limit 1234")) != null);
				limits.Close();

				var demo = Show(new DemoModeForm(shutter));
				Find<NumericUpDown>(demo, c => true).Value = 0;
				Click(demo, "Start");
				WaitFor(() => Find<Label>(demo, c => c.Text.StartsWith("Cycle 2")) != null);
				Click(demo, "Stop");
				// Stop must end the demo at once, so IsRunning is checked right after the click.
				Assert.False(demo.IsRunning);
				demo.Close();
			}
			finally
			{
				// Disconnect runs even when a form step fails.
				shutter.Disconnect();
			}
		}

	}
}
