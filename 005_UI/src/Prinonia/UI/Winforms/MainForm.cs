using System.Windows.Forms;

namespace Prinonia.UI.Winforms
{
    /// <summary>
    /// The program's main window. Each part of the program is reached through one tab.
    /// </summary>
    public partial class MainForm : Form
    {
        /// <summary>
        /// The test settings the settings views edit and an AV test runs with.
        /// </summary>
        public static Prinonia.Common.TestSettings settings = new Prinonia.Common.TestSettings();

        public MainForm()
        {
            InitializeComponent();
            AddSqlTab();
        }
    }
}
