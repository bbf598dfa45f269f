using System.Windows.Forms;

namespace Prinonia.UI.Winforms
{
    /// <summary>
    /// The program's main window. Each part of the program is reached through one tab.
    /// </summary>
    public partial class MainForm : Form
    {
        public MainForm()
        {
            InitializeComponent();
            AddSqlTab();
        }
    }
}
