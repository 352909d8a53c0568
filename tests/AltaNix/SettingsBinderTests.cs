/*
 * Binds an int setting to a NumericUpDown and a string setting to a TextBox through load and save
 * delegates. It checks that values flow both ways, and that a reset through a link in the same
 * panel restores both defaults and clears the non-default flag.
 */
using System.Windows.Forms;
using global::AltaNix;
using TalviRen.Config;
using Xunit;

namespace Tests.AltaNix
{
	public class SettingsBinderTests
	{
		[Fact]
		public void BoundControlsWriteTheirSettingsAndAResetLinkRestoresTheDefaults()
		{
			var count = new Setting<int>("Count", 5);
			var name = new Setting<string>("Name", "scope");
			var panel = new Panel();
			var upDown = new NumericUpDown { Maximum = 100 };
			var textBox = new TextBox();
			var resetLink = new LinkLabel();
			panel.Controls.AddRange(new Control[] { upDown, textBox, resetLink });
			var binder = new SettingsBinder();
			binder.Bind(count, upDown, true);
			// The first delegate fills the box from the setting and the second writes the text
			// back, so the box only changes when SettingsToGui runs.
			binder.Bind(name, textBox, c => textBox.Text = name.GetValue(c), () => name.Value = textBox.Text);
			name.Value = "dome";
			binder.SettingsToGui();
			Assert.Equal("dome", textBox.Text);

			upDown.Value = 42;
			// The up-down writes its setting as soon as it changes, while the text box waits for
			// GuiToSettings.
			Assert.Equal(42, count.Value);
			Assert.True(SettingsBinder.HasNonDefaultSettingsWithinControl(panel, new[] { binder }));

			// Only the link is passed, yet both bound controls in its panel are reset.
			SettingsBinder.ResetBoundSettingsWithinControl(resetLink, binder);
			Assert.Equal(5, upDown.Value);
			Assert.Equal("scope", textBox.Text);
			binder.GuiToSettings();
			Assert.Equal("scope", name.Value);
			Assert.False(SettingsBinder.HasNonDefaultSettingsWithinControl(panel, new[] { binder }));
		}
	}
}
