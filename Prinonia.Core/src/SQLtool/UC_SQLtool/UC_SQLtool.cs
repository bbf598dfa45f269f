/*
 * Hosts a WinForms control that opens a SQLite database, optionally with a companion test
 * database, and lets the user browse its tables in a tree. setArkiveringsVersion or
 * setAlternativDB records the file paths and the connection mode in the shared SQLtool.Default
 * settings. start, or the first click on the table button, then opens the connection through the
 * DBconnection singleton and enables the tabs. The tree is filled from DataClass.getDBstructure;
 * double-clicking sends the chosen table to the grid or the vertical view depending on the open
 * tab, and right-clicking opens one reusable InfoWindow. reset closes the connection and returns
 * the control to its unconfigured state, and both setup methods call it first.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SQLtool.UC_SQLtool.InfoWindow;
using Structure = SQLtool.UC_SQLtool.Structure;

namespace SQLtool.UC_SQLtool
{
    public partial class UC_SQLtool : UserControl
    {
        /// <summary>
        /// Table list from DataClass.getDBstructure, reloaded on each click of the table button;
        /// the tree nodes are built from it.
        /// </summary>
        private List<Structure.Table> _dBstructure;
        /// <summary>
        /// Paths set by the two setup methods and emptied by reset; _testDbFile stays empty in
        /// plain SQLite mode.
        /// </summary>
        private string _dbFile = string.Empty;
        private string _testDbFile = string.Empty;
        /// <summary>
        /// Info window shared by all right-clicks; null until the first one, and replaced only
        /// after the user has closed it.
        /// </summary>
        private InfoWindow.InfoWindow _infoWindow;
        /// <summary>
        /// _ready means paths are set; _started means start has run with _ready true, so the table
        /// button need not call start again.
        /// </summary>
        private bool _ready;
        private bool _started;

        public UC_SQLtool()
        {
            InitializeComponent();
        }

        /// <summary>
        ///     Fortæller controllen hvilken arkiveringsversion der skal åbnes.
        ///     path til databasen findes ved at kombinere pathTODBfolder med arkiveringsversion
        /// </summary>
        public void setArkiveringsVersion(string arkiveringsVersion, string pathToDBFolder)
        {
            // Calling reset first closes any open connection and clears the tree and grid, so a
            // new version never shows the old one's data.
            reset();
            if (!String.IsNullOrWhiteSpace(arkiveringsVersion)
                && !String.IsNullOrWhiteSpace(pathToDBFolder))
            {
                // For version "v1" and folder "D:\data" this gives D:\data\v1.av and
                // D:\data\v1.test; whether the files exist is found out only when the connection
                // opens.
                _dbFile = System.IO.Path.Combine(pathToDBFolder, arkiveringsVersion + ".av");
                _testDbFile = System.IO.Path.Combine(pathToDBFolder, arkiveringsVersion + ".test");
                _ready = true;
                SQLtool.Default.connectionType = ConnectionType.SQLiteWtest;
            }
            else
            {
                _ready = false;
                SQLtool.Default.connectionType = ConnectionType.None;
            }
            // Save persists the user-scoped connectionType, so the mode chosen here is stored and
            // not only held in memory.
            SQLtool.Default.Save();
        }

        /// <summary>
        ///     Bruges til at åbne en alternativ SQLlite db
        ///     vil slette oplysninger om der tidligere er valgt et arkiveringsversion
        /// </summary>
        public void setAlternativDB(string pathToDB, string pathToTestDB = null)
        {
            reset();
            if (!String.IsNullOrWhiteSpace(pathToDB))
            {
                _dbFile = pathToDB;
                // Without a test file the mode is plain SQLite, which skips the test-database
                // prompt when opening and never opens the right-click info window.
                if (!String.IsNullOrWhiteSpace(pathToTestDB))
                {
                    _testDbFile = pathToTestDB;
                    SQLtool.Default.connectionType = ConnectionType.SQLiteWtest;
                }
                else
                {
                    SQLtool.Default.connectionType = ConnectionType.SQLite;
                }
                _ready = true;
            }
            else
            {
                _ready = false;
                SQLtool.Default.connectionType = ConnectionType.None;
            }
            SQLtool.Default.Save();
        }

        /// <summary>
        /// Åbner forbindelsen til databasen/databaserne og aktiverer de tilhørende faneblade
        /// </summary>
        public bool start()
        {
            // The result is read from _ready after opening, so it is false when no paths were set
            // or when the user declined in OpenDBconnection, which calls reset; other opening
            // errors are shown in message boxes and still return true.
            if (_ready)
            {
                if (SQLtool.Default.connectionType == ConnectionType.SQLite ||
                    SQLtool.Default.connectionType == ConnectionType.SQLiteWtest)
                {
                    OpenDBconnection();
                }
                else if (SQLtool.Default.connectionType == ConnectionType.XML)
                {
                    openXMLfile();
                }
                ActivateGUI();
                _started = true;
            }
            else
            {
                _started = false;
            }
            return _ready;
        }

        /// <summary>
        /// Lukker forbindelsen til databasen og rydder op.
        /// </summary>
        public void reset()
        {
            _ready = false;
            SQLtool.Default.connectionType = ConnectionType.None;
            SQLtool.Default.Save();
            _started = false;
            // showTables is left enabled, so a click after reset goes through start again and
            // stops there because _ready is false.
            this.tabControl1.Enabled = false;
            this.button_collapse_all.Enabled = false;
            this.button_expand_all.Enabled = false;
            this.button_expand_this.Enabled = false;
            DBconnection.getInstance().closeDB();
            _dbFile = String.Empty;
            _testDbFile = String.Empty;
            ClearTreeView();
            this.uC_DataGrid1.clearUC();
        }

        private void ActivateGUI()
        {
            tabControl1.Enabled = true;
            showTables.Enabled = true;
        }

        private void OpenDBconnection()
        {
            DBconnection a = DBconnection.getInstance();
            DBconnection.statusMsg msg = a.setDBfile(_dbFile);
            // When a connection is already live, the else branch closes it and recurses, so this
            // repeats until setDBfile gives another status.
            if (msg != DBconnection.statusMsg.ConnectionAlreadyOpen)
            {
                if (msg == DBconnection.statusMsg.DBFileMissing)
                {
                    MessageBox.Show("database filen mangler " + _dbFile);
                    return;
                }
               
                // Called in both SQLite modes; in plain SQLite mode _testDbFile is empty and the
                // status only decides which openDB branch below runs.
                msg = a.setTestDBfile(_testDbFile);
                // Only a mode with a test database asks for it.
                if ((msg == DBconnection.statusMsg.DBFileConflict
                    || msg == DBconnection.statusMsg.TestDBFileMissing)
                    && SQLtool.Default.connectionType == ConnectionType.SQLiteWtest)
                {
                    DialogResult dialogResult =
                        MessageBox.Show("Test databasen til :\r\n"
                                        + _dbFile + "\r\nfindes ikke\r\n\r\nVil du fortsætte alligevel?\r\n\r\n"
                                        + "Det er kun nogle typer oplysninger der i så fald kan vises.",
                            "Database findes ikke",
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question);
                    // After Yes msg still holds the conflict or missing status, so the else branch
                    // below calls openDB without the test database; No leaves it closed.
                    if (dialogResult == DialogResult.No)
                    {
                        reset();
                        return;
                    }
                }

                // Only TestDBOK takes the checked path; each error status there shows its own
                // message and stops.
                if (msg == DBconnection.statusMsg.TestDBOK)
                {
                    msg = a.openDB();
                    if (msg == DBconnection.statusMsg.DBconnectError)
                    {
                        MessageBox.Show(a.DBconnectErrorMsg, "Kunne ikke forbinde til databasen", MessageBoxButtons.OK,
                            MessageBoxIcon.Hand);
                        return;
                    }
                    if (msg == DBconnection.statusMsg.attachTestDBError)
                    {
                        MessageBox.Show(a.AttachTestDBErrorMsg, "Kunne ikke forbinde til test databasen",
                            MessageBoxButtons.OK, MessageBoxIcon.Hand);
                        return;
                    }
                    if (msg != DBconnection.statusMsg.DBFileAndeTestDBConnected)
                    {
                        return;
                    }
                }
                else
                {
                    msg = a.openDB();    
                }
            }
            else //lukker forbindelsen og åbner den igen, i tilfælde af at nogle år er blevet slettet
            {
                msg = a.closeDB();
                OpenDBconnection();
            }
        }

        private void openXMLfile()
        {
        }

        private void ShowTables_Click(object sender, EventArgs e)
        {
            // start runs only on the first click after setup; a false result from it, meaning no
            // paths are set, ends the click here.
            if (!_started&&!start())
            {
                return;
            }
            Cursor.Current = Cursors.WaitCursor;
            if (SQLtool.Default.connectionType == ConnectionType.SQLite ||
                SQLtool.Default.connectionType == ConnectionType.SQLiteWtest)
            {
                // The tree is built only with an open connection; otherwise the click ends with
                // nothing loaded and the expand buttons unchanged.
                if (DBconnection.getInstance().ConnectionOpen)
                {
                    this._dBstructure = DataClass.getDBstructure();
                    GenerateTreeView(this._dBstructure);
                    this.treeView1.Focus();
                    // These buttons start disabled in the designer and are disabled again by
                    // reset; they are enabled only once a tree exists.
                    button_collapse_all.Enabled = true;
                    button_expand_all.Enabled = true;
                    button_expand_this.Enabled = true;

                }
            }
        }

        private void GenerateTreeView(List<Structure.Table> dBstructure)
        {
            Cursor.Current = Cursors.WaitCursor;
            // BeginUpdate holds off repainting while one top-level Table node is added per table;
            // EndUpdate then repaints once.
            treeView1.BeginUpdate();
            treeView1.Nodes.Clear();
            foreach (Structure.Table table in dBstructure)
            {
                treeView1.Nodes.Add(new DBTreeNode(table, DBTreeNodeTypes.Table));
            }
            Cursor.Current = Cursors.Default;
            treeView1.EndUpdate();
        }

        private void ClearTreeView()
        {
            treeView1.Nodes.Clear();
        }

        private void TreeView1_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            TreeNode selectedNode = this.treeView1.SelectedNode;

            // Walks up to the root table node, so a double-click on any child acts on its whole
            // table.
            while (selectedNode.Parent != null)
            {
                selectedNode = selectedNode.Parent;
            }
            selectedNode.ExpandAll();

            if (SQLtool.Default.connectionType == ConnectionType.SQLite ||
                SQLtool.Default.connectionType == ConnectionType.SQLiteWtest)
            {
                if (tabControl1.SelectedTab == tabControl1.TabPages["SQLview"])
                {
                    string sql = SQLtool.Default.getAllDataSQL;
                    // The template wraps {table} in single quotes, so quotes in the name are
                    // doubled: a table named a'b gives SELECT * FROM 'a''b'.
                    sql = sql.Replace("{table}", selectedNode.Text.Replace("'", "''"));
                    // GetType() == typeof matches DBTreeNode exactly, not subclasses; the check is
                    // on the clicked node but the cast is on its root.
                    if (e.Node.GetType() == typeof(DBTreeNode))
                    {
                        this.uC_DataGrid1.CurrentNode = (DBTreeNode) selectedNode;
                    }
                    uC_DataGrid1.sendSQL(sql);
                }
                else
                {
                    // The Data view tab gets the clicked node's own Table, not the root's.
                    if (e.Node.GetType() == typeof (DBTreeNode))
                    {
                        DBTreeNode foo = (DBTreeNode) e.Node;
                        uC_Vertical_Dataview1.setTable(foo.Table);

                    }
                }
            }
        }

        private void TreeView1_NodeMouseClick(object sender, TreeNodeMouseClickEventArgs e)
        {
            if (e.Button == MouseButtons.Right)
            {
                // An info window opens only in SQLiteWtest mode with the test database actually
                // attached, or in XML mode; other right-clicks do nothing.
                if ((SQLtool.Default.connectionType == ConnectionType.SQLiteWtest
                     && DBconnection.getInstance().TestDBattached)
                    || SQLtool.Default.connectionType == ConnectionType.XML)
                {
                    if (e.Node.GetType() == typeof (DBTreeNode))
                    {
                        DBTreeNode contextMenuNode = (DBTreeNode) e.Node;
                        if (contextMenuNode.NodeType == DBTreeNodeTypes.Table)
                        {
                            ShowInfoWindow();
                            _infoWindow.ShowTable(contextMenuNode.Table);
                        }
                        else if (contextMenuNode.NodeType == DBTreeNodeTypes.Field
                                 || contextMenuNode.NodeType == DBTreeNodeTypes.FieldType
                                 || contextMenuNode.NodeType == DBTreeNodeTypes.FieldPrimaryKey)
                        {
                            ShowInfoWindow();
                            _infoWindow.ShowField(contextMenuNode.Field);
                        }
                        else if (contextMenuNode.NodeType == DBTreeNodeTypes.FieldForeignKey)
                        {
                            ShowInfoWindow();
                            _infoWindow.ShowForeignKeys(contextMenuNode.TableName, contextMenuNode.FieldName);
                        }
                        // WinForms does not select a node on right-click, so this makes the node
                        // under the mouse the selected one, which ButtonExpandThis then uses.
                        treeView1.SelectedNode = contextMenuNode;
                    }
                }
            }
        }

        private void ShowInfoWindow()
        {
            // On the first call _infoWindow is null and IsOpened returns false; after the user
            // closes the window it leaves Application.OpenForms, so a new one is created.
            if (!IsOpened(_infoWindow))
            {
                _infoWindow = new InfoWindow.InfoWindow();
                // Shown non-modal, so the tree stays usable while the window is open.
                _infoWindow.Show(this);
            }
        }

        private static bool IsOpened(Form aForm)
        {
            foreach (Form openForm in Application.OpenForms)
            {
                if (openForm == aForm)
                {
                    return true;
                }
            }
            return false;
        }

        private void ButtonExpandThis_Click(object sender, EventArgs e)
        {
            TreeNode selectedNode = this.treeView1.SelectedNode;
            // Same root walk as the double-click, but guarded because nothing may be selected yet.
            if (selectedNode != null)
            {
                while (selectedNode.Parent != null)
                {
                    selectedNode = selectedNode.Parent;
                }
                selectedNode.ExpandAll();
            }
        }

        private void ButtonExpandAll_Click(object sender, EventArgs e)
        {
            treeView1.ExpandAll();
        }

        private void ButtonCollapseAll_Click(object sender, EventArgs e)
        {
            treeView1.CollapseAll();
        }
    }
}
