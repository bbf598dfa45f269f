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

        /// <summary>
        /// A new test database gets the approved schemas of the delivery format and the format
        /// itself.
        /// </summary>
        static MainForm()
        {
            Prinonia.Core.Dispatcher.TestDbCreated = (avid, command) =>
            {
                StartUpHelper.InsertSchemaValues(command);
                using (var unitOfWork = (Telvevio.Common.Repository.NHibernate.UnitOfWork)Prinonia.Common.PrinoniaUowFactory.Instance.GetTestDbUnitOfWork(avid))
                    StartUpHelper.SaveCurrentFormatSettingsToDb(unitOfWork);
            };
        }

        public MainForm()
        {
            InitializeComponent();
            AddSqlTab();
        }
    }
}
