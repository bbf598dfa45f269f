/*
 * Shows one row of a table at a time, as field-name and value pairs in a two-column grid. setTable
 * counts the rows with DataClass.rowsInTable and starts at row 1. Previous and Next step _row by
 * one. ShowRow then fetches that row with DataClass.getOneRow, rebuilds the grid and sets both
 * buttons so _row stays between 1 and the row count.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using SQLtool.UC_SQLtool.Structure;

namespace SQLtool.UC_SQLtool.UC_Vertical_Dataview
{
    /// <summary>
    /// Viser én række af en tabel ad gangen, med feltnavn og værdi under hinanden, og bladrer
    /// mellem rækkerne.
    /// </summary>
    public class UC_Vertical_Dataview : UserControl
    {
        private string _tableName = string.Empty;
        private int _row;
        private int _rows;

        private FlowLayoutPanel panelTop;
        private Button buttonPrevious;
        private Button buttonNext;
        private Label labelStatus;
        private DataGridView dataGridView1;

        public UC_Vertical_Dataview()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Vælger tabellen og viser dens første række
        /// </summary>
        public void setTable(Table table)
        {
            _tableName = table.TableName;
            _rows = DataClass.rowsInTable(_tableName);
            // Row numbers are 1-based and run from 1 to _rows.
            _row = 1;
            ShowRow();
        }

        private void ShowRow()
        {
            dataGridView1.Rows.Clear();
            // For an empty table no row is fetched and the label reads "række 0 af 0". Both
            // buttons are disabled, since 1 > 1 and 1 < 0 are both false.
            if (_rows > 0)
            {
                Dictionary<string, string> values = DataClass.getOneRow(_tableName, _row);
                foreach (KeyValuePair<string, string> item in values)
                {
                    dataGridView1.Rows.Add(item.Key, item.Value);
                }
            }
            labelStatus.Text = _tableName + ": række " + (_rows > 0 ? _row : 0) + " af " + _rows;
            buttonPrevious.Enabled = _row > 1;
            buttonNext.Enabled = _row < _rows;
        }

        private void ButtonPrevious_Click(object sender, EventArgs e)
        {
            _row--;
            ShowRow();
        }

        private void ButtonNext_Click(object sender, EventArgs e)
        {
            _row++;
            ShowRow();
        }

        private void InitializeComponent()
        {
            this.panelTop = new FlowLayoutPanel();
            this.buttonPrevious = new Button();
            this.buttonNext = new Button();
            this.labelStatus = new Label();
            this.dataGridView1 = new DataGridView();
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
            this.dataGridView1.AutoSizeColumnsMode = DataGridViewAutoSizeColumnsMode.Fill;
            this.dataGridView1.Columns.Add("Felt", "Felt");
            this.dataGridView1.Columns.Add("Vaerdi", "Værdi");
            this.dataGridView1.Dock = DockStyle.Fill;
            this.dataGridView1.Name = "dataGridView1";
            this.dataGridView1.ReadOnly = true;
            this.dataGridView1.RowHeadersVisible = false;
            // 
            // UC_Vertical_Dataview
            // 
            this.Controls.Add(this.dataGridView1);
            this.Controls.Add(this.panelTop);
            this.Name = "UC_Vertical_Dataview";
            this.panelTop.ResumeLayout(false);
            this.panelTop.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridView1)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
    }
}
