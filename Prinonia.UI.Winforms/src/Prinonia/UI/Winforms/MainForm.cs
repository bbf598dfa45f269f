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
            AddTestTab();
            AddSqlTab();
            AddDeaTab("DEA (datapakker)", new UC_DEA3());
            AddDeaTab("DEA (ZIP)", new UC_DEA4());
            AddWorkflowTabs();
        }

        /// <summary>
        /// Places a DEA hand-over screen on its own tab, with a field for the AViD to hand over;
        /// the screen's own "Overfør til DEA" button starts the hand-over of that AViD.
        /// </summary>
        private void AddDeaTab(string title, iDEA dea)
        {
            TabPage page = new TabPage(title);
            dea.Location = new System.Drawing.Point(0, 0);
            page.Controls.Add((Control)dea);

            Label avidLabel = new Label { Text = "AViD:", AutoSize = true, Location = new System.Drawing.Point(10, dea.Size.Height + 12) };
            TextBox avidTextBox = new TextBox { Name = "AViDTextBox", Location = new System.Drawing.Point(60, dea.Size.Height + 9), Width = 200, Text = Prinonia.Properties.Settings.Default.AViD_Prefix };
            page.Controls.Add(avidLabel);
            page.Controls.Add(avidTextBox);

            dea.Controls["Overfoer_til_DEA_button"].Click += (sender, e) => dea.Send_Til_DEA_Start(avidTextBox.Text);
            tabControl.TabPages.Add(page);
        }
    }
}
