namespace SQLtool.UC_SQLtool
{
    partial class UC_SQLtool
    {
        private System.ComponentModel.IContainer components = null;

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
            this.splitContainer1 = new System.Windows.Forms.SplitContainer();
            this.treeView1 = new System.Windows.Forms.TreeView();
            this.flowLayoutPanel2 = new System.Windows.Forms.FlowLayoutPanel();
            this.button_expand_this = new System.Windows.Forms.Button();
            this.button_expand_all = new System.Windows.Forms.Button();
            this.button_collapse_all = new System.Windows.Forms.Button();
            this.flowLayoutPanel1 = new System.Windows.Forms.FlowLayoutPanel();
            this.showTables = new System.Windows.Forms.Button();
            this.tabControl1 = new System.Windows.Forms.TabControl();
            this.SQLview = new System.Windows.Forms.TabPage();
            this.uC_DataGrid1 = new global::SQLtool.UC_SQLtool.UC_DataGrid.UC_DataGrid();
            this.VerticalDataView = new System.Windows.Forms.TabPage();
            this.uC_Vertical_Dataview1 = new global::SQLtool.UC_SQLtool.UC_Vertical_Dataview.UC_Vertical_Dataview();
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).BeginInit();
            this.splitContainer1.Panel1.SuspendLayout();
            this.splitContainer1.Panel2.SuspendLayout();
            this.splitContainer1.SuspendLayout();
            this.flowLayoutPanel2.SuspendLayout();
            this.flowLayoutPanel1.SuspendLayout();
            this.tabControl1.SuspendLayout();
            this.SQLview.SuspendLayout();
            this.VerticalDataView.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer1
            // 
            this.splitContainer1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.splitContainer1.Location = new System.Drawing.Point(0, 0);
            this.splitContainer1.Name = "splitContainer1";
            // 
            // splitContainer1.Panel1
            // 
            this.splitContainer1.Panel1.Controls.Add(this.treeView1);
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanel2);
            this.splitContainer1.Panel1.Controls.Add(this.flowLayoutPanel1);
            // 
            // splitContainer1.Panel2
            // 
            this.splitContainer1.Panel2.Controls.Add(this.tabControl1);
            this.splitContainer1.Size = new System.Drawing.Size(932, 622);
            this.splitContainer1.SplitterDistance = 188;
            this.splitContainer1.SplitterWidth = 10;
            this.splitContainer1.TabIndex = 32;
            this.splitContainer1.TabStop = false;
            // 
            // treeView1
            // 
            this.treeView1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.treeView1.Location = new System.Drawing.Point(0, 29);
            this.treeView1.Name = "treeView1";
            this.treeView1.Size = new System.Drawing.Size(188, 564);
            this.treeView1.TabIndex = 12;
            this.treeView1.NodeMouseClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeView1_NodeMouseClick);
            this.treeView1.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.TreeView1_NodeMouseDoubleClick);
            // 
            // flowLayoutPanel2
            // 
            this.flowLayoutPanel2.AutoSize = true;
            this.flowLayoutPanel2.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel2.Controls.Add(this.button_expand_this);
            this.flowLayoutPanel2.Controls.Add(this.button_expand_all);
            this.flowLayoutPanel2.Controls.Add(this.button_collapse_all);
            this.flowLayoutPanel2.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.flowLayoutPanel2.Location = new System.Drawing.Point(0, 593);
            this.flowLayoutPanel2.Name = "flowLayoutPanel2";
            this.flowLayoutPanel2.Size = new System.Drawing.Size(188, 29);
            this.flowLayoutPanel2.TabIndex = 2;
            // 
            // button_expand_this
            // 
            this.button_expand_this.Enabled = false;
            this.button_expand_this.Location = new System.Drawing.Point(3, 3);
            this.button_expand_this.Name = "button_expand_this";
            this.button_expand_this.Size = new System.Drawing.Size(55, 23);
            this.button_expand_this.TabIndex = 13;
            this.button_expand_this.Text = "+ denne";
            this.button_expand_this.UseVisualStyleBackColor = true;
            this.button_expand_this.Click += new System.EventHandler(this.ButtonExpandThis_Click);
            // 
            // button_expand_all
            // 
            this.button_expand_all.Enabled = false;
            this.button_expand_all.Location = new System.Drawing.Point(64, 3);
            this.button_expand_all.Name = "button_expand_all";
            this.button_expand_all.Size = new System.Drawing.Size(55, 23);
            this.button_expand_all.TabIndex = 14;
            this.button_expand_all.Text = "+ alle";
            this.button_expand_all.UseVisualStyleBackColor = true;
            this.button_expand_all.Click += new System.EventHandler(this.ButtonExpandAll_Click);
            // 
            // button_collapse_all
            // 
            this.button_collapse_all.Enabled = false;
            this.button_collapse_all.Location = new System.Drawing.Point(125, 3);
            this.button_collapse_all.Name = "button_collapse_all";
            this.button_collapse_all.Size = new System.Drawing.Size(55, 23);
            this.button_collapse_all.TabIndex = 15;
            this.button_collapse_all.Text = "- alle";
            this.button_collapse_all.UseVisualStyleBackColor = true;
            this.button_collapse_all.Click += new System.EventHandler(this.ButtonCollapseAll_Click);
            // 
            // flowLayoutPanel1
            // 
            this.flowLayoutPanel1.AutoScroll = true;
            this.flowLayoutPanel1.AutoSize = true;
            this.flowLayoutPanel1.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this.flowLayoutPanel1.Controls.Add(this.showTables);
            this.flowLayoutPanel1.Dock = System.Windows.Forms.DockStyle.Top;
            this.flowLayoutPanel1.Location = new System.Drawing.Point(0, 0);
            this.flowLayoutPanel1.Name = "flowLayoutPanel1";
            this.flowLayoutPanel1.Size = new System.Drawing.Size(188, 29);
            this.flowLayoutPanel1.TabIndex = 0;
            // 
            // showTables
            // 
            this.showTables.Location = new System.Drawing.Point(3, 3);
            this.showTables.Name = "showTables";
            this.showTables.Size = new System.Drawing.Size(116, 23);
            this.showTables.TabIndex = 11;
            this.showTables.Text = "Vis tabeller";
            this.showTables.UseVisualStyleBackColor = true;
            this.showTables.Click += new System.EventHandler(this.ShowTables_Click);
            // 
            // tabControl1
            // 
            this.tabControl1.Controls.Add(this.SQLview);
            this.tabControl1.Controls.Add(this.VerticalDataView);
            this.tabControl1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tabControl1.Enabled = false;
            this.tabControl1.Location = new System.Drawing.Point(0, 0);
            this.tabControl1.Multiline = true;
            this.tabControl1.Name = "tabControl1";
            this.tabControl1.SelectedIndex = 0;
            this.tabControl1.Size = new System.Drawing.Size(734, 622);
            this.tabControl1.TabIndex = 17;
            // 
            // SQLview
            // 
            this.SQLview.Controls.Add(this.uC_DataGrid1);
            this.SQLview.Location = new System.Drawing.Point(4, 22);
            this.SQLview.Name = "SQLview";
            this.SQLview.Padding = new System.Windows.Forms.Padding(3);
            this.SQLview.Size = new System.Drawing.Size(726, 596);
            this.SQLview.TabIndex = 0;
            this.SQLview.Text = "SQL view";
            this.SQLview.UseVisualStyleBackColor = true;
            // 
            // uC_DataGrid1
            // 
            this.uC_DataGrid1.BackColor = System.Drawing.Color.Transparent;
            this.uC_DataGrid1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uC_DataGrid1.Location = new System.Drawing.Point(3, 3);
            this.uC_DataGrid1.Name = "uC_DataGrid1";
            this.uC_DataGrid1.Size = new System.Drawing.Size(720, 590);
            this.uC_DataGrid1.TabIndex = 0;
            // 
            // VerticalDataView
            // 
            this.VerticalDataView.Controls.Add(this.uC_Vertical_Dataview1);
            this.VerticalDataView.Location = new System.Drawing.Point(4, 22);
            this.VerticalDataView.Name = "VerticalDataView";
            this.VerticalDataView.Padding = new System.Windows.Forms.Padding(3);
            this.VerticalDataView.Size = new System.Drawing.Size(726, 596);
            this.VerticalDataView.TabIndex = 1;
            this.VerticalDataView.Text = "Data view";
            this.VerticalDataView.UseVisualStyleBackColor = true;
            // 
            // uC_Vertical_Dataview1
            // 
            this.uC_Vertical_Dataview1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uC_Vertical_Dataview1.Location = new System.Drawing.Point(3, 3);
            this.uC_Vertical_Dataview1.Name = "uC_Vertical_Dataview1";
            this.uC_Vertical_Dataview1.Size = new System.Drawing.Size(720, 590);
            this.uC_Vertical_Dataview1.TabIndex = 0;
            // 
            // UC_SQLtool
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.splitContainer1);
            this.Name = "UC_SQLtool";
            this.Size = new System.Drawing.Size(932, 622);
            this.splitContainer1.Panel1.ResumeLayout(false);
            this.splitContainer1.Panel1.PerformLayout();
            this.splitContainer1.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.splitContainer1)).EndInit();
            this.splitContainer1.ResumeLayout(false);
            this.flowLayoutPanel2.ResumeLayout(false);
            this.flowLayoutPanel1.ResumeLayout(false);
            this.tabControl1.ResumeLayout(false);
            this.SQLview.ResumeLayout(false);
            this.VerticalDataView.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        private System.Windows.Forms.SplitContainer splitContainer1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel1;
        private System.Windows.Forms.Button showTables;
        private System.Windows.Forms.OpenFileDialog openFileDialog1;
        private System.Windows.Forms.TreeView treeView1;
        private System.Windows.Forms.FlowLayoutPanel flowLayoutPanel2;
        private System.Windows.Forms.Button button_expand_this;
        private System.Windows.Forms.Button button_expand_all;
        private System.Windows.Forms.Button button_collapse_all;
        private System.Windows.Forms.TabControl tabControl1;
        private System.Windows.Forms.TabPage SQLview;
        private System.Windows.Forms.TabPage VerticalDataView;
        private global::SQLtool.UC_SQLtool.UC_DataGrid.UC_DataGrid uC_DataGrid1;
        private global::SQLtool.UC_SQLtool.UC_Vertical_Dataview.UC_Vertical_Dataview uC_Vertical_Dataview1;
    }
}
