namespace SQLtool.UC_SQLtool.InfoWindow
{
    partial class InfoWindow
    {
        /// <summary>
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components = null;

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

        #region Windows Form Designer generated code

        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.uC_InfoDialog1 = new global::SQLtool.UC_SQLtool.UC_InfoDialog.UC_InfoDialog();
            this.SuspendLayout();
            // 
            // uC_InfoDialog1
            // 
            this.uC_InfoDialog1.AutoScroll = true;
            this.uC_InfoDialog1.BackColor = System.Drawing.Color.Transparent;
            this.uC_InfoDialog1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.uC_InfoDialog1.Location = new System.Drawing.Point(0, 0);
            this.uC_InfoDialog1.Name = "uC_InfoDialog1";
            this.uC_InfoDialog1.Size = new System.Drawing.Size(421, 343);
            this.uC_InfoDialog1.TabIndex = 0;
            // 
            // InfoWindow
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.BackColor = System.Drawing.Color.White;
            this.ClientSize = new System.Drawing.Size(421, 343);
            this.Controls.Add(this.uC_InfoDialog1);
            this.DoubleBuffered = true;
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.SizableToolWindow;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "InfoWindow";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.Manual;
            this.Text = "Information";
            this.FormClosing += new System.Windows.Forms.FormClosingEventHandler(this.InfoWindow_FormClosing);
            this.ResumeLayout(false);

        }

        #endregion

        private global::SQLtool.UC_SQLtool.UC_InfoDialog.UC_InfoDialog uC_InfoDialog1;
    }
}
