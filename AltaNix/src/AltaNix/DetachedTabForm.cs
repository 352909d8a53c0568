/*
 * Empty Form subclass used as the window that hosts a detached tab page.
 */
using System.Windows.Forms;

namespace AltaNix
{
	public class DetachedTabForm : System.Windows.Forms.Form
	{
	}
}
