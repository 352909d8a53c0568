/*
 * Supplies the window-based body of RunMainForm, which Main calls without -headless.
 */
using System.Windows.Forms;

namespace FENREFEN
{
    static partial class Program
    {
        static partial void RunMainForm()
        {
            // Blocks until the main window closes, while Main still holds the instance mutex.
            Application.Run(new Ralrivik4MainForm());
        }
    }
}
