using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Global;
using Heartbeats;
using Prinonia.Common;
using Prinonia.Common.Log;
using Prinonia.Core;
using Prinonia.Repositories.Factories;

namespace Prinonia.UI.Winforms
{
    /// <summary>
    /// The "Test" tab: runs the whole test chain (Controller) on an AV whose media lie in the
    /// chosen folders, with MainForm.settings as its test settings. It shows each step's status
    /// (AVStatus: finished or skipped at the end) and the findings as they come, keeps a heartbeat in the DB creation folder while
    /// the chain runs, and opens the AV's databases in the SQL tab when the last step ends.
    /// </summary>
    public partial class MainForm
    {
        private static bool controllerInitialized;

        private TabPage testTab;
        private TextBox testAvidBox;
        private ListBox testFolderList;
        private Button testStartButton;
        private ListView testStepList;
        private ListBox testFindingList;
        private Timer testTimer;

        private AVStatus testStatus;
        private string testAvid;
        private Heartbeat heartbeat;
        private volatile bool testEnded;
        private readonly ConcurrentQueue<string> findings = new ConcurrentQueue<string>();

        /// <summary>The steps of AVStatus with their names on the screen.</summary>
        private static readonly KeyValuePair<string, string>[] StepNames =
        {
            Step("StructureReadFiles", "Indlæs filer"), Step("StructureCheckFiles", "Filtjek"),
            Step("CalculateMD5", "Beregn MD5"), Step("ReadFileIndex", "Indlæs filindeks"), Step("CheckMD5", "Tjek MD5"),
            Step("ArchiveInformation", "Arkiveringsversionsindeks"), Step("ContextDocumentationIndex", "Kontekstdokumentationsindeks"),
            Step("ContextDocumentation", "Kontekstdokumentation"), Step("TableIndex", "Tabelindeks"),
            Step("RewriteXsd", "Omskriv tabelskemaer"), Step("WriteFileIndex", "Omskriv filindeks"), Step("Tables", "Tabeller"),
            Step("PrimaryKeys", "Primærnøgler"), Step("ForeignKeys", "Fremmednøgler"), Step("Views", "Forespørgsler"),
            Step("FunctionalDescriptions", "Feltfunktioner"), Step("DocumentIndex", "Dokumentindeks"), Step("Documents", "Dokumenter"),
            Step("DocRelationTest", "Dokumentrelationer"), Step("DocSysFileTest", "Dokument- og sagsrelationer")
        };

        private static KeyValuePair<string, string> Step(string property, string text)
        {
            return new KeyValuePair<string, string>(property, text);
        }

        private void AddTestTab()
        {
            testTab = new TabPage("Test") { Name = "testTab" };
            var top = new FlowLayoutPanel { Dock = DockStyle.Top, AutoSize = true };
            testAvidBox = new TextBox { Name = "testAvidBox", Width = 200, Text = Prinonia.Properties.Settings.Default.AViD_Prefix };
            var addFolder = new Button { Text = "Tilføj mappe...", AutoSize = true };
            var removeFolder = new Button { Text = "Fjern mappe", AutoSize = true };
            testStartButton = new Button { Name = "testStartButton", Text = "Start test", AutoSize = true };
            top.Controls.Add(new Label { Text = "AViD:", AutoSize = true, Anchor = AnchorStyles.Left });
            top.Controls.Add(testAvidBox);
            top.Controls.Add(addFolder);
            top.Controls.Add(removeFolder);
            top.Controls.Add(testStartButton);

            testFolderList = new ListBox { Name = "testFolderList", Dock = DockStyle.Top, Height = 60 };
            testStepList = new ListView { Name = "testStepList", Dock = DockStyle.Left, Width = 380, View = View.Details, FullRowSelect = true };
            testStepList.Columns.Add("Trin", 200);
            testStepList.Columns.Add("Status", 110);
            testStepList.Columns.Add("%", 50);
            foreach (var step in StepNames)
                testStepList.Items.Add(new ListViewItem(new[] { step.Value, "", "" }));
            testFindingList = new ListBox { Name = "testFindingList", Dock = DockStyle.Fill, HorizontalScrollbar = true };

            addFolder.Click += (s, e) =>
            {
                using (var dialog = new FolderBrowserDialog { Description = "Mappe med AV'ens medier" })
                {
                    if (dialog.ShowDialog(this) == DialogResult.OK && !testFolderList.Items.Contains(dialog.SelectedPath))
                        testFolderList.Items.Add(dialog.SelectedPath);
                }
            };
            removeFolder.Click += (s, e) =>
            {
                if (testFolderList.SelectedItem != null)
                    testFolderList.Items.Remove(testFolderList.SelectedItem);
            };
            testStartButton.Click += (s, e) => StartTest(testAvidBox.Text.Trim(), testFolderList.Items.Cast<string>());

            testTab.Controls.Add(testFindingList);
            testTab.Controls.Add(testStepList);
            testTab.Controls.Add(testFolderList);
            testTab.Controls.Add(top);
            tabControl.TabPages.Add(testTab);

            testTimer = new Timer { Interval = 500 };
            testTimer.Tick += (s, e) => ShowTestProgress();

            // Findings arrive on the chain's threads; the timer shows them on the screen's thread.
            Director.Instance.LogEvent += (s, e) =>
            {
                if (e == null) return;
                testStatus?.LogEvent(s, e);
                findings.Enqueue(e.EventMessage);
                if (e.Source == typeof(DocumentSystemFileTestCommand) && (e.EventType == LogEventType.TestEnd
                    || e.EventType == LogEventType.TestSkipped || e.EventType == LogEventType.TestSkippedPreConditionsNotMet))
                    testEnded = true;
            };
            PrinoniaTestLog.LogEvent += (s, e) => findings.Enqueue(e.Event.FormattedText);
        }

        /// <summary>
        /// Starts the whole chain on the AV whose media lie in the folders: the folders become the
        /// drives of MainForm.settings, the controller is initialized on the first run, the AV's
        /// .test and the findings of a run before go, and a heartbeat runs in the DB creation
        /// folder until the last step ends.
        /// </summary>
        internal AVStatus StartTest(string avid, IEnumerable<string> folders)
        {
            settings.Drives.DriveList = folders.Select(f => new DriveStatus(f, true)).ToList();
            if (!controllerInitialized)
            {
                Controller.Initialize();
                controllerInitialized = true;
            }

            testAvid = avid;
            testEnded = false;
            testStatus = new AVStatus();
            testFindingList.Items.Clear();
            while (findings.TryDequeue(out _)) { }
            // A new test of an AV starts on a new .test, which Dispatcher.GetDB makes; the SQL tab
            // lets go of the old one first. The run's undisposed commands keep their connections to
            // it open until they are finalized, and with them its write-ahead log, which a new
            // .test of that name would take up.
            sqlTool.reset();
            GC.Collect();
            GC.WaitForPendingFinalizers();
            new SQLiteDB(Path.Combine(Prinonia.Properties.Settings.Default.DBCreationFolder, new AViD(avid).FullID + ".test")).Delete();
            testStartButton.Enabled = false;
            heartbeat = new Heartbeat(Prinonia.Properties.Settings.Default.DBCreationFolder);
            heartbeat.StartPRINONIAHeartbeat();
            Controller.BeginfullTest(new AViD(avid), settings, testStatus);
            testTimer.Start();
            return testStatus;
        }

        /// <summary>
        /// Shows the steps' status and the new findings; after the last step it stops the
        /// heartbeat and opens the AV's databases in the SQL tab.
        /// </summary>
        internal void ShowTestProgress()
        {
            // Read before the rows are drawn, so that the last step's end is drawn too.
            bool ended = testEnded;
            if (testStatus != null)
            {
                for (int i = 0; i < StepNames.Length; i++)
                {
                    var step = (AVStatus.StepStatus)typeof(AVStatus).GetProperty(StepNames[i].Key).GetValue(testStatus);
                    testStepList.Items[i].SubItems[1].Text = step.Skipped ? "Sprunget over" : step.Status == DispatchStatus.Unassigned ? "" : step.Status.ToString();
                    testStepList.Items[i].SubItems[2].Text = step.Status == DispatchStatus.Unassigned ? "" : step.Progress.ToString();
                }
            }

            string finding;
            while (findings.TryDequeue(out finding))
                testFindingList.Items.Add(finding);

            if (ended && heartbeat != null)
            {
                testTimer.Stop();
                heartbeat.StopPRINONIAHeartbeat();
                heartbeat = null;
                testStartButton.Enabled = true;
                // The quality-control workflow works on the AV just tested, and finds its documents from the folder that holds its media.
                GlobalSettings.DbCreationFolder = Prinonia.Properties.Settings.Default.DBCreationFolder;
                GlobalSettings.TestFactory = new PrinoniaTestUowFactory(new AViD(testAvid));
                GlobalSettings.AvFactory = new PrinoniaAvUowFactory(new AViD(testAvid));
                GlobalSettings.PathToAvid = AVMapping.CreateMapping(new AViD(testAvid), settings.Drives.DriveList.Select(d => d.Drive).ToList())?.GetLocalPath(1);
                sqlAvidBox.Text = testAvid;
                OpenSqlAv(testAvid);
                tabControl.SelectedTab = sqlTab;
            }
        }
    }
}
