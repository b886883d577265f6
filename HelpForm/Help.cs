using System.Windows.Forms;

namespace HelpForm
{
    /// <summary>
    /// NewerPy's cheat sheet, shown modeless by the Help button; closing it disposes it.
    /// </summary>
    public partial class Help : Form
    {
        public Help()
        {
            InitializeComponent();
        }
    }
}
