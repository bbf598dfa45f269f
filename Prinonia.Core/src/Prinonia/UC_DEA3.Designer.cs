namespace Prinonia
{
    partial class UC_DEA3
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

        #region Component Designer generated code

        private void InitializeComponent()
        {
            this.label2 = new System.Windows.Forms.Label();
            this.DestinationLabel = new System.Windows.Forms.Label();
            this.PRINONIAUdgaveComboBox = new System.Windows.Forms.ComboBox();
            this.Udgavelabel = new System.Windows.Forms.Label();
            this.DEA_LOG_REdit = new System.Windows.Forms.RichTextBox();
            this.DEAGroupBox = new System.Windows.Forms.GroupBox();
            this.button1 = new System.Windows.Forms.Button();
            this.Dest_DriveCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.DEAKommentlabel = new System.Windows.Forms.Label();
            this.ActiveDrivelabel = new System.Windows.Forms.Label();
            this.DEA_DriveCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.UdgaveTextBox = new System.Windows.Forms.TextBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.log_print_button = new System.Windows.Forms.Button();
            this.log_save_as_button = new System.Windows.Forms.Button();
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.Overfoer_til_DEA_button = new System.Windows.Forms.Button();
            this.DEAGroupBox.SuspendLayout();
            this.groupBox1.SuspendLayout();
            this.SuspendLayout();
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(511, 74);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 15;
            this.label2.Text = "LOG";
            // 
            // DestinationLabel
            // 
            this.DestinationLabel.AutoSize = true;
            this.DestinationLabel.Location = new System.Drawing.Point(228, 16);
            this.DestinationLabel.Name = "DestinationLabel";
            this.DestinationLabel.Size = new System.Drawing.Size(125, 13);
            this.DestinationLabel.TabIndex = 9;
            this.DestinationLabel.Text = "Destination for ordnet AV";
            // 
            // PRINONIAUdgaveComboBox
            // 
            this.PRINONIAUdgaveComboBox.FormattingEnabled = true;
            this.PRINONIAUdgaveComboBox.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.PRINONIAUdgaveComboBox.Location = new System.Drawing.Point(11, 245);
            this.PRINONIAUdgaveComboBox.Name = "PRINONIAUdgaveComboBox";
            this.PRINONIAUdgaveComboBox.Size = new System.Drawing.Size(211, 21);
            this.PRINONIAUdgaveComboBox.TabIndex = 1;
            // 
            // Udgavelabel
            // 
            this.Udgavelabel.AutoSize = true;
            this.Udgavelabel.Location = new System.Drawing.Point(8, 229);
            this.Udgavelabel.Name = "Udgavelabel";
            this.Udgavelabel.Size = new System.Drawing.Size(71, 13);
            this.Udgavelabel.TabIndex = 4;
            this.Udgavelabel.Text = "Vælg udgave";
            // 
            // DEA_LOG_REdit
            // 
            this.DEA_LOG_REdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DEA_LOG_REdit.Location = new System.Drawing.Point(12, 32);
            this.DEA_LOG_REdit.Name = "DEA_LOG_REdit";
            this.DEA_LOG_REdit.Size = new System.Drawing.Size(218, 316);
            this.DEA_LOG_REdit.TabIndex = 12;
            this.DEA_LOG_REdit.Text = "";
            this.DEA_LOG_REdit.WordWrap = false;
            // 
            // DEAGroupBox
            // 
            this.DEAGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.DEAGroupBox.Controls.Add(this.button1);
            this.DEAGroupBox.Controls.Add(this.Dest_DriveCheckedListBox);
            this.DEAGroupBox.Controls.Add(this.DestinationLabel);
            this.DEAGroupBox.Controls.Add(this.PRINONIAUdgaveComboBox);
            this.DEAGroupBox.Controls.Add(this.Udgavelabel);
            this.DEAGroupBox.Controls.Add(this.DEAKommentlabel);
            this.DEAGroupBox.Controls.Add(this.ActiveDrivelabel);
            this.DEAGroupBox.Controls.Add(this.DEA_DriveCheckedListBox);
            this.DEAGroupBox.Controls.Add(this.UdgaveTextBox);
            this.DEAGroupBox.Location = new System.Drawing.Point(10, 4);
            this.DEAGroupBox.Name = "DEAGroupBox";
            this.DEAGroupBox.Size = new System.Drawing.Size(458, 374);
            this.DEAGroupBox.TabIndex = 14;
            this.DEAGroupBox.TabStop = false;
            // 
            // button1
            // 
            this.button1.Location = new System.Drawing.Point(176, 203);
            this.button1.Name = "button1";
            this.button1.Size = new System.Drawing.Size(99, 23);
            this.button1.TabIndex = 13;
            this.button1.Text = "Opdater drevlister";
            this.button1.UseVisualStyleBackColor = true;
            this.button1.Click += new System.EventHandler(this.button1_Click_1);
            // 
            // Dest_DriveCheckedListBox
            // 
            this.Dest_DriveCheckedListBox.FormattingEnabled = true;
            this.Dest_DriveCheckedListBox.Location = new System.Drawing.Point(231, 32);
            this.Dest_DriveCheckedListBox.Name = "Dest_DriveCheckedListBox";
            this.Dest_DriveCheckedListBox.Size = new System.Drawing.Size(211, 169);
            this.Dest_DriveCheckedListBox.TabIndex = 12;
            this.Dest_DriveCheckedListBox.Click += new System.EventHandler(this.Dest_DriveCheckedListBox1_Click);
            // 
            // DEAKommentlabel
            // 
            this.DEAKommentlabel.AutoSize = true;
            this.DEAKommentlabel.Location = new System.Drawing.Point(12, 284);
            this.DEAKommentlabel.Name = "DEAKommentlabel";
            this.DEAKommentlabel.Size = new System.Drawing.Size(100, 13);
            this.DEAKommentlabel.TabIndex = 5;
            this.DEAKommentlabel.Text = "Udgave kommentar";
            // 
            // ActiveDrivelabel
            // 
            this.ActiveDrivelabel.AutoSize = true;
            this.ActiveDrivelabel.Location = new System.Drawing.Point(8, 16);
            this.ActiveDrivelabel.Name = "ActiveDrivelabel";
            this.ActiveDrivelabel.Size = new System.Drawing.Size(104, 13);
            this.ActiveDrivelabel.TabIndex = 3;
            this.ActiveDrivelabel.Text = "Aktive/søgbare drev";
            // 
            // DEA_DriveCheckedListBox
            // 
            this.DEA_DriveCheckedListBox.FormattingEnabled = true;
            this.DEA_DriveCheckedListBox.Location = new System.Drawing.Point(11, 32);
            this.DEA_DriveCheckedListBox.Name = "DEA_DriveCheckedListBox";
            this.DEA_DriveCheckedListBox.Size = new System.Drawing.Size(211, 169);
            this.DEA_DriveCheckedListBox.TabIndex = 0;
            this.DEA_DriveCheckedListBox.Click += new System.EventHandler(this.DEA_DriveCheckedListBox_Click);
            // 
            // UdgaveTextBox
            // 
            this.UdgaveTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.UdgaveTextBox.Location = new System.Drawing.Point(11, 300);
            this.UdgaveTextBox.Multiline = true;
            this.UdgaveTextBox.Name = "UdgaveTextBox";
            this.UdgaveTextBox.Size = new System.Drawing.Size(431, 48);
            this.UdgaveTextBox.TabIndex = 2;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.progressBar1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.DEA_LOG_REdit);
            this.groupBox1.Location = new System.Drawing.Point(491, 4);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(242, 374);
            this.groupBox1.TabIndex = 16;
            this.groupBox1.TabStop = false;
            // 
            // progressBar1
            // 
            this.progressBar1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.progressBar1.Location = new System.Drawing.Point(12, 354);
            this.progressBar1.Name = "progressBar1";
            this.progressBar1.Size = new System.Drawing.Size(218, 11);
            this.progressBar1.TabIndex = 14;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(7, 14);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(101, 13);
            this.label3.TabIndex = 13;
            this.label3.Text = "Status for overførsel";
            // 
            // log_print_button
            // 
            this.log_print_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.log_print_button.Location = new System.Drawing.Point(491, 384);
            this.log_print_button.Name = "log_print_button";
            this.log_print_button.Size = new System.Drawing.Size(75, 23);
            this.log_print_button.TabIndex = 17;
            this.log_print_button.Text = "Print";
            this.log_print_button.UseVisualStyleBackColor = true;
            this.log_print_button.Click += new System.EventHandler(this.log_print_button_Click);
            // 
            // log_save_as_button
            // 
            this.log_save_as_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.log_save_as_button.Location = new System.Drawing.Point(572, 384);
            this.log_save_as_button.Name = "log_save_as_button";
            this.log_save_as_button.Size = new System.Drawing.Size(75, 23);
            this.log_save_as_button.TabIndex = 18;
            this.log_save_as_button.Text = "Gem som ...";
            this.log_save_as_button.UseVisualStyleBackColor = true;
            this.log_save_as_button.Click += new System.EventHandler(this.log_save_as_button_Click);
            // 
            // Overfoer_til_DEA_button
            // 
            this.Overfoer_til_DEA_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Overfoer_til_DEA_button.Location = new System.Drawing.Point(10, 384);
            this.Overfoer_til_DEA_button.Name = "Overfoer_til_DEA_button";
            this.Overfoer_til_DEA_button.Size = new System.Drawing.Size(107, 23);
            this.Overfoer_til_DEA_button.TabIndex = 1;
            this.Overfoer_til_DEA_button.Text = "Overfør til DEA";
            this.Overfoer_til_DEA_button.UseVisualStyleBackColor = true;
            // 
            // UC_DEA3
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.log_save_as_button);
            this.Controls.Add(this.log_print_button);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.DEAGroupBox);
            this.Controls.Add(this.Overfoer_til_DEA_button);
            this.Name = "UC_DEA3";
            this.Size = new System.Drawing.Size(747, 414);
            this.DEAGroupBox.ResumeLayout(false);
            this.DEAGroupBox.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        #endregion

        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Label DestinationLabel;
        private System.Windows.Forms.ComboBox PRINONIAUdgaveComboBox;
        private System.Windows.Forms.Label Udgavelabel;
        private System.Windows.Forms.RichTextBox DEA_LOG_REdit;
        private System.Windows.Forms.GroupBox DEAGroupBox;
        private System.Windows.Forms.Label DEAKommentlabel;
        private System.Windows.Forms.Label ActiveDrivelabel;
        private System.Windows.Forms.CheckedListBox DEA_DriveCheckedListBox;
        private System.Windows.Forms.TextBox UdgaveTextBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Button log_print_button;
        private System.Windows.Forms.Button log_save_as_button;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.CheckedListBox Dest_DriveCheckedListBox;
        private System.Windows.Forms.Button Overfoer_til_DEA_button;
        private System.Windows.Forms.Button button1;
    }
}
