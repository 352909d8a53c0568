/*
 * Builds a modal dialog on a two-by-two table, with an optional system icon and a wrapping message
 * on top and the buttons across both columns below. AddButton makes the first button added the
 * Enter button, and AddCancelButton makes its button the Escape button. The MessageBoxButtons
 * constructor maps each standard set onto these two calls. The static Show helpers create a box,
 * show it modally and dispose it in one call, returning the DialogResult of the button pressed.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace AltaNix.Forms
{
	/// <summary>
	/// A message box in the programs' theme. Buttons come from a MessageBoxButtons value or are
	/// added one by one, each with the DialogResult it returns. In the option button style the
	/// buttons stand one under another, full width, as a list of choices.
	/// </summary>
	public class ThemedMessageBox : Form
	{
		private readonly bool _optionButtonStyle;
		private readonly PictureBox _icon;
		private readonly Label _message;
		private readonly FlowLayoutPanel _buttons;

		public ThemedMessageBox(bool optionButtonStyle = false)
		{
			_optionButtonStyle = optionButtonStyle;
			FormBorderStyle = FormBorderStyle.FixedDialog;
			StartPosition = FormStartPosition.CenterParent;
			MinimizeBox = false;
			MaximizeBox = false;
			ShowInTaskbar = false;
			// The form grows and shrinks to fit the table, so it needs no fixed size.
			AutoSize = true;
			AutoSizeMode = AutoSizeMode.GrowAndShrink;
			Padding = new Padding(12);

			var table = new TableLayoutPanel { AutoSize = true, ColumnCount = 2, RowCount = 2, Dock = DockStyle.Fill };
			_icon = new PictureBox { Size = new Size(32, 32), Visible = false, Margin = new Padding(0, 0, 12, 0) };
			// A maximum height of 0 leaves the height free: text wraps at 600 pixels, and the
			// label is never narrower than 200.
			_message = new Label { AutoSize = true, MaximumSize = new Size(600, 0), MinimumSize = new Size(200, 0), Margin = new Padding(0, 0, 0, 16) };
			// Option style stacks the buttons top to bottom; otherwise they form one right-to-left
			// row, and neither way wraps.
			_buttons = new FlowLayoutPanel
			{
				AutoSize = true,
				Dock = DockStyle.Fill,
				FlowDirection = optionButtonStyle ? FlowDirection.TopDown : FlowDirection.RightToLeft,
				WrapContents = false,
			};
			table.Controls.Add(_icon, 0, 0);
			table.Controls.Add(_message, 1, 0);
			table.Controls.Add(_buttons, 0, 1);
			// The button panel spans both columns, so it starts under the icon.
			table.SetColumnSpan(_buttons, 2);
			Controls.Add(table);
		}

		public ThemedMessageBox(string message, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
			: this(false)
		{
			Message = message;
			Caption = caption;
			SetIconType(icon);
			AddButtons(buttons);
		}

		public string Caption
		{
			get { return Text; }
			set { Text = value; }
		}

		public string Message
		{
			get { return _message.Text; }
			set { _message.Text = value; }
		}

		/// <summary>
		/// Adds a button that closes the box with the given result. The first button added is
		/// the one Enter presses.
		/// </summary>
		public Button AddButton(string text, DialogResult result)
		{
			var button = new Button { Text = text, DialogResult = result, AutoSize = true, MinimumSize = new Size(80, 26) };
			if (_optionButtonStyle)
			{
				// Option buttons are larger and left-aligned so they read as a list of choices.
				button.MinimumSize = new Size(300, 36);
				button.TextAlign = ContentAlignment.MiddleLeft;
			}
			_buttons.Controls.Add(button);
			// The row flows right to left: each new button goes first, so the first added stands
			// on the left.
			if (!_optionButtonStyle) _buttons.Controls.SetChildIndex(button, 0);
			// Later buttons leave AcceptButton unchanged.
			if (AcceptButton == null) AcceptButton = button;
			return button;
		}

		/// <summary>
		/// Adds a button that Escape and the window's close box press too.
		/// </summary>
		public Button AddCancelButton(string text, DialogResult result)
		{
			var button = AddButton(text, result);
			// Each call replaces CancelButton, so the last cancel button added wins.
			CancelButton = button;
			return button;
		}

		public void SetIconType(MessageBoxIcon icon)
		{
			Icon systemIcon = null;
			switch (icon)
			{
				// Hand and Stop share Error's value, Exclamation shares Warning's and Asterisk
				// shares Information's, so they match these cases too. None and any other value
				// hide the icon.
				case MessageBoxIcon.Error: systemIcon = SystemIcons.Error; break;
				case MessageBoxIcon.Warning: systemIcon = SystemIcons.Warning; break;
				case MessageBoxIcon.Question: systemIcon = SystemIcons.Question; break;
				case MessageBoxIcon.Information: systemIcon = SystemIcons.Information; break;
			}
			_icon.Image = systemIcon == null ? null : systemIcon.ToBitmap();
			_icon.Visible = systemIcon != null;
		}

		private void AddButtons(MessageBoxButtons buttons)
		{
			switch (buttons)
			{
				case MessageBoxButtons.OK:
					// The single OK button is also the cancel button, so Escape and the close box
					// return OK.
					AddCancelButton("OK", DialogResult.OK);
					break;
				case MessageBoxButtons.OKCancel:
					AddButton("OK", DialogResult.OK);
					AddCancelButton("Cancel", DialogResult.Cancel);
					break;
				// YesNo and AbortRetryIgnore get no cancel button, so Escape does not close the
				// box.
				case MessageBoxButtons.YesNo:
					AddButton("Yes", DialogResult.Yes);
					AddButton("No", DialogResult.No);
					break;
				case MessageBoxButtons.YesNoCancel:
					AddButton("Yes", DialogResult.Yes);
					AddButton("No", DialogResult.No);
					AddCancelButton("Cancel", DialogResult.Cancel);
					break;
				case MessageBoxButtons.RetryCancel:
					AddButton("Retry", DialogResult.Retry);
					AddCancelButton("Cancel", DialogResult.Cancel);
					break;
				case MessageBoxButtons.AbortRetryIgnore:
					AddButton("Abort", DialogResult.Abort);
					AddButton("Retry", DialogResult.Retry);
					AddButton("Ignore", DialogResult.Ignore);
					break;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			// The theme is applied before base.OnLoad raises Load, so Load handlers see the themed
			// controls.
			WinFormsThemer.ApplyTheme(this);
			base.OnLoad(e);
		}

		public static DialogResult Show(string message, string caption = "", MessageBoxButtons buttons = MessageBoxButtons.OK, MessageBoxIcon icon = MessageBoxIcon.None, IWin32Window owner = null)
		{
			// A form shown with ShowDialog is not disposed when it closes, so the using block
			// disposes it.
			using (var box = new ThemedMessageBox(message, caption, buttons, icon))
			{
				// Without an owner, ShowDialog makes the currently active window the owner.
				return owner == null ? box.ShowDialog() : box.ShowDialog(owner);
			}
		}

		public static DialogResult ShowError(string message, string caption = "Error", MessageBoxButtons buttons = MessageBoxButtons.OK, IWin32Window owner = null)
		{
			return Show(message, caption, buttons, MessageBoxIcon.Error, owner);
		}

		public static DialogResult ShowError(string message, string caption, IWin32Window owner)
		{
			return ShowError(message, caption, MessageBoxButtons.OK, owner);
		}

		public static DialogResult ShowInfo(string message, string caption = "", IWin32Window owner = null)
		{
			return Show(message, caption, MessageBoxButtons.OK, MessageBoxIcon.Information, owner);
		}
	}
}
