/*
 * Shows a SQL statement's result one page at a time, with a status line and Previous/Next buttons.
 * sendSQL stores the statement and starts at the first row, and the buttons move _firstRow by the
 * configured page size; each then calls ShowPage. ShowPage runs the query for that window through
 * DataClass.runSQLquery and refreshes the grid, the error box, the label and both buttons. clearUC
 * empties all of this and also drops CurrentNode.
 */
using System;
using System.Windows.Forms;

namespace SQLtool.UC_SQLtool.UC_DataGrid
{
    /// <summary>
    /// Viser resultatet af en SQL sætning side for side (pageSize rækker ad gangen) med det samlede
    /// antal rækker, eller fejlteksten hvis sætningen fejler.
    /// </summary>
    public class UC_DataGrid : UserControl
    {
        /// <summary>
        /// The statement is kept so that every page change runs it again for the new window. Pages
        /// are never cached.
        /// </summary>
        private string _sql = string.Empty;
        private int _firstRow;
        private int _totalRows;
        private DBTreeNode _currentNode;

        private FlowLayoutPanel panelTop;
        private Button buttonPrevious;
        private Button buttonNext;
        private Label labelStatus;
        private DataGridView dataGridView1;
        private TextBox textBoxError;

        public UC_DataGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Tabellen i træet som den viste SQL sætning kommer fra
        /// </summary>
        public DBTreeNode CurrentNode
        {
            get { return _currentNode; }
            set { _currentNode = value; }
        }

        /// <summary>
        /// Eksekverer SQL sætningen og viser første side
        /// </summary>
        public void sendSQL(string sql)
        {
            _sql = sql;
            _firstRow = 0;
            ShowPage();
        }

        /// <summary>
        /// Rydder visningen
        /// </summary>
        public void clearUC()
        {
            _sql = string.Empty;
            _firstRow = 0;
            _totalRows = 0;
            _currentNode = null;
            dataGridView1.DataSource = null;
            textBoxError.Text = string.Empty;
            textBoxError.Visible = false;
            labelStatus.Text = string.Empty;
            buttonPrevious.Enabled = false;
            buttonNext.Enabled = false;
        }

        private void ShowPage()
        {
            int pageSize = SQLtool.Default.pageSize;
            DataClass.SQLqueryDataGrid result = DataClass.runSQLquery(_sql, _firstRow, pageSize);
            if (result.SQLerror)
            {
                _totalRows = 0;
                dataGridView1.DataSource = null;
                textBoxError.Text = result.SQLerrorMsg;
                textBoxError.Visible = true;
                labelStatus.Text = "Fejl i SQL";
            }
            else
            {
                _totalRows = result.totalRows;
                dataGridView1.DataSource = result.table;
                textBoxError.Text = string.Empty;
                textBoxError.Visible = false;
                string name = _currentNode != null ? _currentNode.Text + ": " : string.Empty;
                // Example: with pageSize 100, _firstRow 200, 37 rows returned and 237 in total,
                // this gives "række 201 - 237 af 237 rækker i alt". When no rows come back, the
                // start shows 0 instead of 1.
                labelStatus.Text = name + "række " + (result.rows > 0 ? _firstRow + 1 : 0) + " - " + (_firstRow + result.rows)
                                   + " af " + _totalRows + " rækker i alt";
            }
            buttonPrevious.Enabled = _firstRow > 0;
            // Next stays enabled only while another page starts before the total. With _firstRow
            // 200, pageSize 100 and 237 rows, 300 < 237 is false, so Next is disabled.
            buttonNext.Enabled = _firstRow + pageSize < _totalRows;
        }

        private void ButtonPrevious_Click(object sender, EventArgs e)
        {
            // Math.Max clamps the start at row 0 when fewer than a full page lie before it.
            _firstRow = Math.Max(0, _firstRow - SQLtool.Default.pageSize);
            ShowPage();
        }

        private void ButtonNext_Click(object sender, EventArgs e)
        {
            // Nothing clamps the start at the top here. Forward paging is held in range only
            // because ShowPage disables Next on the last page.
            _firstRow += SQLtool.Default.pageSize;
            ShowPage();
        }

        private void InitializeComponent()
        {
            this.panelTop = new FlowLayoutPanel();
            this.buttonPrevious = new Button();
            this.buttonNext = new Button();
            this.labelStatus = new Label();
            this.dataGridView1 = new DataGridView();
            this.textBoxError = new TextBox();
            this.panelTop.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).BeginInit();
            this.SuspendLayout();
            // 
            // panelTop
            // 
            this.panelTop.AutoSize = true;
            this.panelTop.Controls.Add(this.buttonPrevious);
            this.panelTop.Controls.Add(this.buttonNext);
            this.panelTop.Controls.Add(this.labelStatus);
            this.panelTop.Dock = DockStyle.Top;
            this.panelTop.Name = "panelTop";
            // 
            // buttonPrevious
            // 
            this.buttonPrevious.Enabled = false;
            this.buttonPrevious.Name = "buttonPrevious";
            this.buttonPrevious.Text = "< Forrige";
            this.buttonPrevious.Click += new EventHandler(this.ButtonPrevious_Click);
            // 
            // buttonNext
            // 
            this.buttonNext.Enabled = false;
            this.buttonNext.Name = "buttonNext";
            this.buttonNext.Text = "Næste >";
            this.buttonNext.Click += new EventHandler(this.ButtonNext_Click);
            // 
            // labelStatus
            // 
            this.labelStatus.AutoSize = true;
            this.labelStatus.Anchor = AnchorStyles.Left;
            this.labelStatus.Name = "labelStatus";
            // 
            // dataGridView1
            // 
            this.dataGridView1.AllowUserToAddRows = false;
            this.dataGridView1.AllowUserToDeleteRows = false;
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            // 
            // textBoxError
            // 
            this.textBoxError.Dock = DockStyle.Bottom;
            this.textBoxError.ForeColor = System.Drawing.Color.DarkRed;
            this.textBoxError.Height = 80;
            this.textBoxError.Multiline = true;
            this.textBoxError.Name = "textBoxError";
            this.textBoxError.ReadOnly = true;
            this.textBoxError.Visible = false;
            // 
            // UC_DataGrid
            // 
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.textBoxError);
            this.Controls.Add(this.panelTop);
            this.Name = "UC_DataGrid";
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
