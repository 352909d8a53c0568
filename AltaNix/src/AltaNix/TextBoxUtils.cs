using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace AltaNix
{
	public static class TextBoxUtils
	{
		private const int EM_SETCUEBANNER = 0x1501;

		[DllImport("user32.dll", CharSet = CharSet.Unicode)]
		private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, string lParam);

		/// <summary>
		/// Shows a grey hint in the empty text box (Windows' cue banner; the text itself stays
		/// empty). Other platforms have no cue banner and show none.
		/// </summary>
		public static void SetCue(TextBox textBox, string cue)
		{
			if (Environment.OSVersion.Platform != PlatformID.Win32NT) return;
			SendMessage(textBox.Handle, EM_SETCUEBANNER, IntPtr.Zero, cue);
		}
	}
}
