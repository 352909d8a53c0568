using System.Windows.Forms;
using TalviRen.Astro;

namespace TalviRen.UserControls
{
    /// <summary>
    /// Displays the progress through a plate-solving operation.
    /// </summary>
    public partial class ucPlateSolveProgress : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ucPlateSolveProgress"/> class.
        /// </summary>
        public ucPlateSolveProgress()
        {
            // So far only the designer layout exists; the labels show fixed sample text and
            // nothing updates them.
            InitializeComponent();
        }
    }
}
