/*
 * Runs an action on a control's owning UI thread, calling Invoke when the caller is on another
 * thread.
 */
using System;
using System.Diagnostics;
using System.Windows.Forms;

namespace TalviRen
{
	public static class ControlExtensions
	{
		// Found at:
		// http://stackoverflow.com/questions/2367718/automatically-update-gui-when-a-backing-data-changes
		public static void InvokeIfRequired(this Control control, Action action) {
			if (control.InvokeRequired) {
				if (!control.IsDisposed) {
					// A control disposed after this check makes Invoke throw; the action is then
					// dropped and only traced.
					try {
						control.Invoke(action);
					}
					catch (InvalidOperationException) {
						Trace.WriteLine("Invoke on disposed control");
					}
				}
			}
			else {
				action();
			}
		}
	}
}
