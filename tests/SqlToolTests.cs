/*
 * These tests build SQLite files in a fresh temp folder, point UC_SQLtool at them, and call its
 * private event handlers by reflection as a user's clicks would. They then read the resulting
 * tree, grid and row view by control name. xUnit makes a new instance for each test, so every test
 * gets its own folder, form and tool, and Dispose tears them down. Run writes the files, MakePair
 * fills the .av/.test pair, and Find, Call, ShowTables and DoubleClick stand in for user actions.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Devart.Data.SQLite;
using SQLtool.UC_SQLtool;
using Xunit;

namespace Prinonia.Tests
{
    /// <summary>
    /// The SQL tool on a .av/.test pair and on a plain SQLite file, both made here, driven through
    /// UC_SQLtool as MainForm hosts it. The tool keeps one connection for the process, so these
    /// tests share one class and run one after another.
    /// </summary>
    public class SqlToolTests : IDisposable
    {
        /// <summary>
        /// Base name of both the .av and .test files; setArkiveringsVersion receives it together
        /// with the folder, and the tool finds the pair from the two.
        /// </summary>
        private const string Avid = "AVID.SA.99001";
        /// <summary>
        /// The Guid keeps each instance's folder apart, so no test sees another test's files.
        /// </summary>
        private readonly string folder = Path.Combine(Path.GetTempPath(), "sqltool-" + Guid.NewGuid().ToString("N"));
        private readonly Form form = new Form();
        private readonly UC_SQLtool tool = new UC_SQLtool();

        public SqlToolTests()
        {
            Directory.CreateDirectory(folder);
            form.Controls.Add(tool);
        }

        public void Dispose()
        {
            // The reset comes before the folder is deleted, so the tool's process-wide connection
            // is let go before its files are removed, and the next test starts unconnected.
            tool.reset();
            form.Dispose();
            // Recursive delete removes the .av, the .test and plain.db together.
            Directory.Delete(folder, true);
        }

        /// <summary>
        /// With create false, statements are added to an existing file, which is how table3 and the
        /// NULL row count are laid over MakePair's output.
        /// </summary>
        private static void Run(string file, string sql, bool create = true)
        {
            if (create) SQLiteConnection.CreateFile(file);
            // Pooling is off so disposing the connection releases the file instead of leaving a
            // pooled handle open on it.
            using (var conn = new SQLiteConnection(new SQLiteConnectionStringBuilder { DataSource = file, Pooling = false }.ConnectionString))
            {
                conn.Open();
                // Statements are split on every ';', so none may hold a ';' inside a literal; the
                // empty piece after a trailing ';' is dropped by the filter.
                foreach (string statement in sql.Split(';').Where(s => s.Trim().Length > 0))
                    new SQLiteCommand(statement, conn).ExecuteNonQuery();
            }
        }

        /// <summary>
        /// table1 (a, b, c) has the primary key (a, b); table2 (id, t1a, t1b) refers to it with
        /// (t1a, t1b), the metadata naming the first column in other case. c has two functional
        /// descriptions. table1 has 30 rows.
        /// </summary>
        private void MakePair()
        {
            // For i = 3 this gives "INSERT INTO table1 VALUES(3, 1, 'tekst 3', 3, 0, 0)". b = i %
            // 2 repeats, but a does not, so each (a, b) key is unique; the six values fill the six
            // columns.
            string rows = string.Join(";", Enumerable.Range(1, 30).Select(i => "INSERT INTO table1 VALUES(" + i + ", " + (i % 2) + ", 'tekst " + i + "', " + i + ", 0, 0)"));
            Run(Path.Combine(folder, Avid + ".av"),
                "CREATE TABLE table1(a INTEGER, b INTEGER, c TEXT, tableRecordCounter, binaryPosStart, binaryPosEnd, PRIMARY KEY(a, b));" +
                "CREATE TABLE table2(id INTEGER PRIMARY KEY, t1a INTEGER, t1b INTEGER);" + rows);
            // In the metadata, c is stored with quotes and its type differs from colOriginalType,
            // and one reference column is 'T1A'; the assertions below expect a plain "c", colType,
            // and a match despite case.
            Run(Path.Combine(folder, Avid + ".test"),
                "CREATE TABLE tables(tableName, folder, rows, description);" +
                "INSERT INTO tables VALUES('table1', 'table1', 30, 'Første tabel');" +
                "INSERT INTO tables VALUES('table2', 'table2', 0, 'Anden tabel');" +
                "CREATE TABLE columns(columnKey, tableName, colName, colNumber, colType, colOriginalType, colDescription, defaultValue, nullAble);" +
                "INSERT INTO columns VALUES(1, 'table1', 'a', '1', 'INTEGER', 'INTEGER', 'Nøgle a', '', 0);" +
                "INSERT INTO columns VALUES(2, 'table1', 'b', '2', 'INTEGER', 'INTEGER', 'Nøgle b', '', 0);" +
                "INSERT INTO columns VALUES(3, 'table1', '\"c\"', '3', 'NATIONAL CHARACTER VARYING(50)', 'VARCHAR(50)', 'Tekst', '', 1);" +
                "INSERT INTO columns VALUES(4, 'table2', 'id', '1', 'INTEGER', 'INTEGER', '', '', 0);" +
                "INSERT INTO columns VALUES(5, 'table2', 't1a', '2', 'INTEGER', 'INTEGER', '', '', 1);" +
                "INSERT INTO columns VALUES(6, 'table2', 't1b', '3', 'INTEGER', 'INTEGER', '', '', 1);" +
                "CREATE TABLE functionalDescription(columnKey, functionalDescription);" +
                "INSERT INTO functionalDescription VALUES(3, 'Sagstitel');" +
                "INSERT INTO functionalDescription VALUES(3, 'Dokumenttitel');" +
                "CREATE TABLE constraintNames(constraintKey, constraintName, tableName, constraintType);" +
                "INSERT INTO constraintNames VALUES(1, 'PK_table1', 'table1', 'PK');" +
                "INSERT INTO constraintNames VALUES(2, 'PK_table2', 'table2', 'PK');" +
                "INSERT INTO constraintNames VALUES(3, 'FK_table2_table1', 'table2', 'FK');" +
                "CREATE TABLE newConstraintColumns(constraintKey, ColumnName);" +
                "INSERT INTO newConstraintColumns VALUES(1, 'a');" +
                "INSERT INTO newConstraintColumns VALUES(1, 'b');" +
                "INSERT INTO newConstraintColumns VALUES(2, 'id');" +
                "CREATE TABLE newReferenceColumns(constraintKey, constraintColumn, referencedColumn, referencedTable);" +
                "INSERT INTO newReferenceColumns VALUES(3, 'T1A', 'a', 'table1');" +
                "INSERT INTO newReferenceColumns VALUES(3, 't1b', 'b', 'table1')");
        }

        private T Find<T>(Control parent, string name) where T : Control
        {
            // Single fails the test when the name matches no control or more than one, and the
            // search descends into nested controls.
            return (T)parent.Controls.Find(name, true).Single();
        }

        private void Call(object target, string method, params object[] args)
        {
            // Only private instance methods are looked up; a wrong name gives null here and so an
            // exception on Invoke.
            target.GetType().GetMethod(method, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(target, args);
        }

        private TreeView ShowTables()
        {
            // The tool is passed as sender, as the button's own click would pass a control.
            Call(tool, "ShowTables_Click", tool, EventArgs.Empty);
            return Find<TreeView>(tool, "treeView1");
        }

        private void DoubleClick(TreeView tree, TreeNode node)
        {
            // Both the selection and the event args name the node, so the handler sees the same
            // node whichever it reads.
            tree.SelectedNode = node;
            // Two clicks at (0, 0) with the left button.
            Call(tool, "TreeView1_NodeMouseDoubleClick", tree, new TreeNodeMouseClickEventArgs(node, MouseButtons.Left, 2, 0, 0));
        }

        private static string[] Children(TreeNode node)
        {
            return node.Nodes.Cast<TreeNode>().Select(n => n.Text).ToArray();
        }

        [Fact]
        public void AvPairShowsTablesFieldsTypesKeysAndReferences()
        {
            // In this test start() is called and must return true before tables are shown.
            MakePair();
            tool.setArkiveringsVersion(Avid, folder);
            Assert.True(tool.start());
            TreeView tree = ShowTables();

            Assert.Equal(new[] { "table1", "table2" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            TreeNode table1 = tree.Nodes[0];
            Assert.Equal(new[] { "a", "b", "c" }, Children(table1));
            // A field node lists its type first, then a key marker.
            Assert.Equal(new[] { "INTEGER", "Primary key" }, Children(table1.Nodes[0]));
            Assert.Equal(new[] { "INTEGER", "Primary key" }, Children(table1.Nodes[1]));
            // The type shown is colType, not colOriginalType, and c has no key entry.
            Assert.Equal(new[] { "NATIONAL CHARACTER VARYING(50)" }, Children(table1.Nodes[2]));
            Assert.Equal(new[] { "Sagstitel", "Dokumenttitel" }, ((DBTreeNode)table1.Nodes[2]).Field.FunctionalDescription);
            Assert.Equal(30, ((DBTreeNode)table1).Table.Rows);

            TreeNode table2 = tree.Nodes[1];
            Assert.Equal(new[] { "INTEGER", "Foreign key" }, Children(table2.Nodes[1]));
            // table2's t1a holds, under its Foreign key child, the referenced table and column; it
            // matches although the metadata spells it T1A.
            Assert.Equal(new[] { "table1( a )" }, Children(table2.Nodes[1].Nodes[1]));
            Assert.Equal(new[] { "table1( b )" }, Children(table2.Nodes[2].Nodes[1]));
        }

        [Fact]
        public void ATableWithoutAMetadataRowOrARowCountStillShows()
        {
            MakePair();
            Run(Path.Combine(folder, Avid + ".av"), "CREATE TABLE table3(x INTEGER)", false);
            // table2 keeps its metadata row, but its row count becomes NULL.
            Run(Path.Combine(folder, Avid + ".test"), "UPDATE tables SET rows = NULL WHERE tableName = 'table2'", false);
            tool.setArkiveringsVersion(Avid, folder);
            TreeView tree = ShowTables();

            Assert.Equal(new[] { "table1", "table2", "table3" }, tree.Nodes.Cast<TreeNode>().Select(n => n.Text));
            // The description is still read when the row count is NULL.
            Assert.Equal("Anden tabel", ((DBTreeNode)tree.Nodes[1]).Table.TableDesciption);
            // A NULL count and a missing metadata row (table3) both come out as -1.
            Assert.Equal(-1, ((DBTreeNode)tree.Nodes[1]).Table.Rows);
            Assert.Equal(-1, ((DBTreeNode)tree.Nodes[2]).Table.Rows);
        }

        [Fact]
        public void DoubleClickPagesTheTableInTheGrid()
        {
            MakePair();
            tool.setArkiveringsVersion(Avid, folder);
            TreeView tree = ShowTables();
            // Node [0][2] is field c of table1; double-clicking a field pages its table.
            DoubleClick(tree, tree.Nodes[0].Nodes[2]);

            var grid = Find<DataGridView>(Find<Control>(tool, "uC_DataGrid1"), "dataGridView1");
            var status = Find<Label>(Find<Control>(tool, "uC_DataGrid1"), "labelStatus");
            var data = (System.Data.DataTable)grid.DataSource;
            // Pages hold 25 rows: of 30 rows the first page shows 1–25 and the next 26–30, five
            // rows.
            Assert.Equal(25, data.Rows.Count);
            // Only the three columns named in the metadata appear, not tableRecordCounter or the
            // binary positions.
            Assert.Equal(new[] { "a", "b", "c" }, data.Columns.Cast<System.Data.DataColumn>().Select(c => c.ColumnName));
            Assert.Equal("table1: række 1 - 25 af 30 rækker i alt", status.Text);

            Call(Find<Control>(tool, "uC_DataGrid1"), "ButtonNext_Click", null, EventArgs.Empty);
            data = (System.Data.DataTable)grid.DataSource;
            // The grid's DataTable holds a as strings, hence the string cast.
            Assert.Equal(new[] { "26", "27", "28", "29", "30" }, data.Rows.Cast<System.Data.DataRow>().Select(r => (string)r["a"]));
            Assert.Equal("table1: række 26 - 30 af 30 rækker i alt", status.Text);
        }

        [Fact]
        public void GridShowsTheSqlError()
        {
            MakePair();
            tool.setArkiveringsVersion(Avid, folder);
            ShowTables();
            var uc = (SQLtool.UC_SQLtool.UC_DataGrid.UC_DataGrid)Find<Control>(tool, "uC_DataGrid1");
            // The query goes straight to the grid control; the error box shows both SQLite's
            // message and the failing SQL.
            uc.sendSQL("SELECT * FROM findesikke");
            Assert.Contains("no such table: findesikke", Find<TextBox>(uc, "textBoxError").Text);
            Assert.Contains("SELECT * FROM findesikke", Find<TextBox>(uc, "textBoxError").Text);
        }

        [Fact]
        public void RowViewStepsThroughTheRows()
        {
            MakePair();
            tool.setArkiveringsVersion(Avid, folder);
            TreeView tree = ShowTables();
            var tabs = Find<TabControl>(tool, "tabControl1");
            // The tab is chosen before the double-click so the table opens in the row view instead
            // of the grid.
            tabs.SelectedTab = tabs.TabPages["VerticalDataView"];
            // Here the table node itself is double-clicked, not a field.
            DoubleClick(tree, tree.Nodes[0]);

            Control view = Find<Control>(tool, "uC_Vertical_Dataview1");
            var grid = Find<DataGridView>(view, "dataGridView1");
            Func<string[]> shown = () => grid.Rows.Cast<DataGridViewRow>().Select(r => r.Cells[0].Value + "=" + r.Cells[1].Value).ToArray();
            // The row view lists every column of the first record as name=value, the three columns
            // missing from the metadata included.
            Assert.Equal(new[] { "a=1", "b=1", "c=tekst 1", "tableRecordCounter=1", "binaryPosStart=0", "binaryPosEnd=0" }, shown());
            Call(view, "ButtonNext_Click", null, EventArgs.Empty);
            Assert.Equal("c=tekst 2", shown()[2]);
            // One Next moves to record 2 of 30.
            Assert.Equal("table1: række 2 af 30", Find<Label>(view, "labelStatus").Text);
        }

        [Fact]
        public void PlainSqliteFileWithoutTestDbShowsTablesAndFields()
        {
            string file = Path.Combine(folder, "plain.db");
            Run(file, "CREATE TABLE person(fornavn TEXT, efternavn TEXT, alder INTEGER, PRIMARY KEY(fornavn, efternavn))");
            // With no .test beside it, types and the composite key of person come from the SQLite
            // file itself.
            tool.setAlternativDB(file);
            TreeView tree = ShowTables();

            TreeNode person = tree.Nodes.Cast<TreeNode>().Single();
            Assert.Equal(new[] { "fornavn", "efternavn", "alder" }, Children(person));
            Assert.Equal(new[] { "TEXT", "Primary key" }, Children(person.Nodes[0]));
            Assert.Equal(new[] { "TEXT", "Primary key" }, Children(person.Nodes[1]));
            // alder is outside the key, so only its type is listed.
            Assert.Equal(new[] { "INTEGER" }, Children(person.Nodes[2]));
        }
    }
}
