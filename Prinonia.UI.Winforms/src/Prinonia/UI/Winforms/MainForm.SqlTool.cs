/*
 * Adds an "SQL" tab to the main form. The tab holds the SQL tool control under a bar with an AViD
 * text box and two buttons. "Åbn AV" hands the trimmed box text and the configured DB creation
 * folder to the tool and then starts it. "Åbn SQLite fil..." lets the user pick a file and passes
 * its path on. AddSqlTab adds the page to tabControl, so it can only run once that control exists.
 */
using System;
using System.Windows.Forms;

namespace Prinonia.UI.Winforms
{
    /// <summary>
    /// The "SQL" tab: the SQL tool on the databases of the AV the user names (in the DB creation
    /// folder), or on a SQLite file the user picks.
    /// </summary>
    public partial class MainForm
    {
        private TabPage sqlTab;
        private TextBox sqlAvidBox;
        private global::SQLtool.UC_SQLtool.UC_SQLtool sqlTool;

        private void AddSqlTab()
        {
            sqlTab = new TabPage("SQL") { Name = "sqlTab" };
            sqlTool = new global::SQLtool.UC_SQLtool.UC_SQLtool { Name = "sqlTool", Dock = DockStyle.Fill };
            var bar = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            sqlAvidBox = new TextBox { Name = "sqlAvidBox", Width = 200 };
            var openAv = new Button { Text = "Åbn AV", AutoSize = true };
            var openFile = new Button { Text = "Åbn SQLite fil...", AutoSize = true };
            openAv.Click += (s, e) => OpenSqlAv(sqlAvidBox.Text.Trim());
            openFile.Click += (s, e) =>
            {
                using (var dialog = new OpenFileDialog())
                {
                    // The dialog is disposed when the handler ends. If the user cancels, nothing
                    // is opened.
                    if (dialog.ShowDialog(this) == DialogResult.OK)
                        OpenSqlFile(dialog.FileName);
                }
            };
            bar.Controls.Add(new Label { Text = "AViD:", AutoSize = true, Anchor = AnchorStyles.Left });
            bar.Controls.Add(sqlAvidBox);
            bar.Controls.Add(openAv);
            bar.Controls.Add(openFile);
            // The fill control is added before the top bar. WinForms docks controls in reverse
            // order of the collection, so the bar takes the top edge and the tool fills what is
            // left; in the other order the tool would lie under the bar.
            sqlTab.Controls.Add(sqlTool);
            sqlTab.Controls.Add(bar);
            tabControl.TabPages.Add(sqlTab);
        }

        private void OpenSqlAv(string avid)
        {
            // The AV and folder are set before start is called. The box text is passed on without
            // any check, so an empty AViD goes through as an empty string.
            sqlTool.setArkiveringsVersion(avid, Prinonia.Properties.Settings.Default.DBCreationFolder);
            sqlTool.start();
        }

        private void OpenSqlFile(string path)
        {
            sqlTool.setAlternativDB(path);
        }
    }
}
