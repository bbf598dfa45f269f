namespace Prinonia {
    partial class UC_DEA4 {
        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.SaveFileDialog saveFileDialog1;
        private System.Windows.Forms.Label DEAKommentlabel;
        private System.Windows.Forms.Label ActiveDrivelabel;
        private System.Windows.Forms.CheckedListBox DEA_DriveCheckedListBox;
        private System.Windows.Forms.Button log_save_as_button;
        private System.Windows.Forms.Button log_print_button;
        private System.Windows.Forms.CheckedListBox Dest_DriveCheckedListBox;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.ProgressBar progressBar1;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.RichTextBox DEA_LOG_REdit;
        private System.Windows.Forms.ComboBox PRINONIAUdgaveComboBox;
        private System.Windows.Forms.Label Udgavelabel;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.TextBox UdgaveTextBox;
        private System.Windows.Forms.Button Overfoer_til_DEA_button;
        private System.Windows.Forms.GroupBox DEAGroupBox;
        private System.Windows.Forms.Label DestinationLabel;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent() {
            this.saveFileDialog1 = new System.Windows.Forms.SaveFileDialog();
            this.DEAKommentlabel = new System.Windows.Forms.Label();
            this.ActiveDrivelabel = new System.Windows.Forms.Label();
            this.DEA_DriveCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.log_save_as_button = new System.Windows.Forms.Button();
            this.log_print_button = new System.Windows.Forms.Button();
            this.Dest_DriveCheckedListBox = new System.Windows.Forms.CheckedListBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.progressBar1 = new System.Windows.Forms.ProgressBar();
            this.label3 = new System.Windows.Forms.Label();
            this.DEA_LOG_REdit = new System.Windows.Forms.RichTextBox();
            this.PRINONIAUdgaveComboBox = new System.Windows.Forms.ComboBox();
            this.Udgavelabel = new System.Windows.Forms.Label();
            this.label2 = new System.Windows.Forms.Label();
            this.UdgaveTextBox = new System.Windows.Forms.TextBox();
            this.Overfoer_til_DEA_button = new System.Windows.Forms.Button();
            this.DEAGroupBox = new System.Windows.Forms.GroupBox();
            this.DestinationLabel = new System.Windows.Forms.Label();
            this.groupBox1.SuspendLayout();
            this.DEAGroupBox.SuspendLayout();
            this.SuspendLayout();
            // 
            // DEAKommentlabel
            // 
            this.DEAKommentlabel.AutoSize = true;
            this.DEAKommentlabel.Location = new System.Drawing.Point(17, 270);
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
            this.ActiveDrivelabel.Size = new System.Drawing.Size(131, 13);
            this.ActiveDrivelabel.TabIndex = 3;
            this.ActiveDrivelabel.Text = "Vælg aktive/søgbare drev";
            // 
            // DEA_DriveCheckedListBox
            // 
            this.DEA_DriveCheckedListBox.CheckOnClick = true;
            this.DEA_DriveCheckedListBox.FormattingEnabled = true;
            this.DEA_DriveCheckedListBox.Location = new System.Drawing.Point(11, 32);
            this.DEA_DriveCheckedListBox.Name = "DEA_DriveCheckedListBox";
            this.DEA_DriveCheckedListBox.Size = new System.Drawing.Size(211, 169);
            this.DEA_DriveCheckedListBox.TabIndex = 0;
            // 
            // log_save_as_button
            // 
            this.log_save_as_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.log_save_as_button.Location = new System.Drawing.Point(574, 386);
            this.log_save_as_button.Name = "log_save_as_button";
            this.log_save_as_button.Size = new System.Drawing.Size(75, 23);
            this.log_save_as_button.TabIndex = 24;
            this.log_save_as_button.Text = "Gem som ...";
            this.log_save_as_button.UseVisualStyleBackColor = true;
            this.log_save_as_button.Click += new System.EventHandler(this.log_save_as_button_Click);
            // 
            // log_print_button
            // 
            this.log_print_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.log_print_button.Location = new System.Drawing.Point(493, 386);
            this.log_print_button.Name = "log_print_button";
            this.log_print_button.Size = new System.Drawing.Size(75, 23);
            this.log_print_button.TabIndex = 23;
            this.log_print_button.Text = "Print";
            this.log_print_button.UseVisualStyleBackColor = true;
            this.log_print_button.Click += new System.EventHandler(this.log_print_button_Click);
            // 
            // Dest_DriveCheckedListBox
            // 
            this.Dest_DriveCheckedListBox.CheckOnClick = true;
            this.Dest_DriveCheckedListBox.FormattingEnabled = true;
            this.Dest_DriveCheckedListBox.Location = new System.Drawing.Point(231, 32);
            this.Dest_DriveCheckedListBox.Name = "Dest_DriveCheckedListBox";
            this.Dest_DriveCheckedListBox.Size = new System.Drawing.Size(211, 169);
            this.Dest_DriveCheckedListBox.TabIndex = 12;
            this.Dest_DriveCheckedListBox.ItemCheck += new System.Windows.Forms.ItemCheckEventHandler(this.Dest_DriveCheckedListBox_ItemCheck);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.progressBar1);
            this.groupBox1.Controls.Add(this.label3);
            this.groupBox1.Controls.Add(this.DEA_LOG_REdit);
            this.groupBox1.Location = new System.Drawing.Point(493, 6);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(242, 374);
            this.groupBox1.TabIndex = 22;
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
            // PRINONIAUdgaveComboBox
            // 
            this.PRINONIAUdgaveComboBox.FormattingEnabled = true;
            this.PRINONIAUdgaveComboBox.Items.AddRange(new object[] {
            "A",
            "B",
            "C"});
            this.PRINONIAUdgaveComboBox.Location = new System.Drawing.Point(11, 232);
            this.PRINONIAUdgaveComboBox.Name = "PRINONIAUdgaveComboBox";
            this.PRINONIAUdgaveComboBox.Size = new System.Drawing.Size(211, 21);
            this.PRINONIAUdgaveComboBox.TabIndex = 1;
            // 
            // Udgavelabel
            // 
            this.Udgavelabel.AutoSize = true;
            this.Udgavelabel.Location = new System.Drawing.Point(8, 216);
            this.Udgavelabel.Name = "Udgavelabel";
            this.Udgavelabel.Size = new System.Drawing.Size(71, 13);
            this.Udgavelabel.TabIndex = 4;
            this.Udgavelabel.Text = "Vælg udgave";
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(513, 76);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(29, 13);
            this.label2.TabIndex = 21;
            this.label2.Text = "LOG";
            // 
            // UdgaveTextBox
            // 
            this.UdgaveTextBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.UdgaveTextBox.Location = new System.Drawing.Point(11, 286);
            this.UdgaveTextBox.Multiline = true;
            this.UdgaveTextBox.Name = "UdgaveTextBox";
            this.UdgaveTextBox.Size = new System.Drawing.Size(431, 62);
            this.UdgaveTextBox.TabIndex = 2;
            // 
            // Overfoer_til_DEA_button
            // 
            this.Overfoer_til_DEA_button.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.Overfoer_til_DEA_button.Location = new System.Drawing.Point(12, 386);
            this.Overfoer_til_DEA_button.Name = "Overfoer_til_DEA_button";
            this.Overfoer_til_DEA_button.Size = new System.Drawing.Size(107, 23);
            this.Overfoer_til_DEA_button.TabIndex = 19;
            this.Overfoer_til_DEA_button.Text = "Overfør til DEA";
            this.Overfoer_til_DEA_button.UseVisualStyleBackColor = true;
            // 
            // DEAGroupBox
            // 
            this.DEAGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left)));
            this.DEAGroupBox.Controls.Add(this.Dest_DriveCheckedListBox);
            this.DEAGroupBox.Controls.Add(this.DestinationLabel);
            this.DEAGroupBox.Controls.Add(this.PRINONIAUdgaveComboBox);
            this.DEAGroupBox.Controls.Add(this.Udgavelabel);
            this.DEAGroupBox.Controls.Add(this.DEAKommentlabel);
            this.DEAGroupBox.Controls.Add(this.ActiveDrivelabel);
            this.DEAGroupBox.Controls.Add(this.DEA_DriveCheckedListBox);
            this.DEAGroupBox.Controls.Add(this.UdgaveTextBox);
            this.DEAGroupBox.Location = new System.Drawing.Point(12, 6);
            this.DEAGroupBox.Name = "DEAGroupBox";
            this.DEAGroupBox.Size = new System.Drawing.Size(458, 374);
            this.DEAGroupBox.TabIndex = 20;
            this.DEAGroupBox.TabStop = false;
            // 
            // DestinationLabel
            // 
            this.DestinationLabel.AutoSize = true;
            this.DestinationLabel.Location = new System.Drawing.Point(228, 16);
            this.DestinationLabel.Name = "DestinationLabel";
            this.DestinationLabel.Size = new System.Drawing.Size(140, 13);
            this.DestinationLabel.TabIndex = 9;
            this.DestinationLabel.Text = "Vælg destination for ZIP filer";
            // 
            // UC_DEA4
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.log_save_as_button);
            this.Controls.Add(this.log_print_button);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.Overfoer_til_DEA_button);
            this.Controls.Add(this.DEAGroupBox);
            this.Name = "UC_DEA4";
            this.Size = new System.Drawing.Size(747, 414);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            this.DEAGroupBox.ResumeLayout(false);
            this.DEAGroupBox.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
    
        }
        #endregion
    }
}
