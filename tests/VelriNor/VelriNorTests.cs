using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using VelriNor;
using Xunit;

namespace Tests.VelriNor
{
	/// <summary>
	/// VelriNor's jobs through its windows. VelriNor.cfg (in the ZenbeTro documents folder) is
	/// pointed at this machine for each test and put back afterwards.
	/// </summary>
	public class VelriNorTests
	{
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
				Click(form, "Save settings");
				form.Close();

				using (var again = new ShutterControlMainForm())
				{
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
			WithConfig("UseTcp=true\nTcpAddress=127.0.0.1\nTcpPort=1\n", () =>
			{
				var form = Show(new ShutterControlMainForm());
				int result = -2;
				var sender = new System.Threading.Thread(() => result = AppTcpClient.SendCommand("open", 5000));
				sender.Start();
				while (sender.IsAlive)
					Application.DoEvents();
				form.Close();
				Assert.Equal(-1, result);
			});
		}

		private static void WithConfig(string text, Action test)
		{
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

		private static T Show<T>(T form) where T : Form
		{
			form.Show();
			Application.DoEvents();
			return form;
		}

		private static void Click(Control parent, string text)
		{
			Find<Button>(parent, b => b.Text == text).PerformClick();
			Application.DoEvents();
		}

		private static T Find<T>(Control parent, Func<T, bool> match) where T : Control
		{
			return AllControls(parent).OfType<T>().FirstOrDefault(match);
		}

		private static Control[] AllControls(Control parent)
		{
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
		}
	}
}
