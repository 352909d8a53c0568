/*
 * Shows a themed message box modally and clicks one of its buttons from the Shown event, so
 * ShowDialog returns that button's result with no user.
 */
using System.Linq;
using System.Windows.Forms;
using AltaNix.Forms;
using Xunit;

namespace Tests.AltaNix
{
	public class FormsTests
	{
		[Fact]
		public void ThemedMessageBoxReturnsTheAnswerOfTheButtonClicked()
		{
			using (var box = new ThemedMessageBox(true))
			{
				box.Caption = "Camera not configured";
				box.Message = "This feature requires a camera driver to be selected.";
				box.AddButton("Setup camera...", DialogResult.OK);
				box.AddButton("Continue without camera", DialogResult.Ignore);
				box.AddCancelButton("Cancel", DialogResult.Cancel);
				box.SetIconType(MessageBoxIcon.Warning);
				// The search walks every nesting level, since buttons may sit inside panels;
				// Single fails if the text is missing or repeated.
				box.Shown += (s, e) => AllControls(box).OfType<Button>().Single(b => b.Text == "Continue without camera").PerformClick();

				Assert.Equal(DialogResult.Ignore, box.ShowDialog());
				Assert.Equal(global::AltaNix.WinFormsThemer.BackColor, box.BackColor);
			}
		}

		private static Control[] AllControls(Control parent)
		{
			// Flattens the tree depth first, putting each control before all of its descendants.
			return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(AllControls(c))).ToArray();
		}
	}
}
