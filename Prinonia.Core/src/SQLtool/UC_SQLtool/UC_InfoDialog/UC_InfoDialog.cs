/*
 * A user control that renders an InfoDialogList as a two-column grid of labels inside a scrollable
 * area, with keys on the left and values on the right. LoadData disposes every existing child
 * control and builds a new TableLayoutPanel on each call, so it can be called again to replace the
 * contents. The Padding property is backed by a private field that LoadData alone reads. It sets
 * the panel's top offset and the outer edges of the labels, so a change takes effect only on the
 * next LoadData call.
 */
namespace SQLtool.UC_SQLtool.UC_InfoDialog
{
    using System.Collections.Generic;
    using System.Drawing;
    using System.Windows.Forms;

    using Telvevio.Common;

    /// <summary>
    /// This is the UC_InfoDialog class
    /// </summary>
    public partial class UC_InfoDialog : UserControl
    {
        /// <summary>
        /// Default inset: Top is the panel's vertical offset, Left pads the key labels and Right
        /// pads the value labels.
        /// </summary>
        private Padding pad = new Padding(10, 10, 10, 10);
        /// <summary>
        /// Initializes a new instance of the <see cref="UC_InfoDialog"/> class.
        /// </summary>
        public UC_InfoDialog()
        {
            this.InitializeComponent();
        }

        public void LoadData(InfoDialogList data)
        {
            // A fresh panel is created on every call; the previous one is still in Controls and is
            // disposed by the loop below.
            this.tableLayoutPanel1 = new TableLayoutPanel();
            this.SuspendLayout();
            this.tableLayoutPanel1.SuspendLayout();
            // Iterating from the end keeps the remaining indices valid even if disposing a control
            // removes it from the collection; Clear then empties whatever is left.
            for (int i = this.Controls.Count - 1; i >= 0; i--)
            {
                this.Controls[i].Dispose();
            }
            this.Controls.Clear();

            //
            // tableLayoutPanel1
            //
            this.tableLayoutPanel1.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.tableLayoutPanel1.AutoSize = true;
            this.tableLayoutPanel1.ColumnCount = 2;
            // The first column autosizes to the widest key, and the second column takes all the
            // remaining width.
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle());
            this.tableLayoutPanel1.ColumnStyles.Add(new ColumnStyle(SizeType.Percent, 100F));

            this.tableLayoutPanel1.Location = new System.Drawing.Point(0, this.pad.Top);
            this.tableLayoutPanel1.Name = "tableLayoutPanel1";
            // The height of 10 is only a starting value; AutoSize grows the panel to fit its rows.
            this.tableLayoutPanel1.Size = new Size(this.Size.Width, 10);
            this.tableLayoutPanel1.TabIndex = 0;

            int count = 0;
            foreach (KeyValuePair<string, string> l in data)
            {
                this.tableLayoutPanel1.RowStyles.Add(new RowStyle());
                Label label = new Label();
                label.AutoSize = true;
                label.Dock = DockStyle.Fill;
                label.Location = new System.Drawing.Point(0, 0);
                label.Name = "label1";
                label.Size = new System.Drawing.Size(35, 715);
                label.Padding = new Padding(this.pad.Left, 2, 5, 2);
                label.Margin = new Padding(0);
                label.TabIndex = 0;
                label.Text = l.Key;
                // Odd rows (1, 3, 5…) are shaded light gray to form stripes. A row whose key and
                // value are both blank or whitespace stays unshaded, so an empty separator pair at
                // row 1 shows as white space rather than a gray bar.
                if (count%2 == 1)
                {
                    if (!string.IsNullOrWhiteSpace(l.Key) || !string.IsNullOrWhiteSpace(l.Value))
                    {
                        label.BackColor = Color.LightGray;
                    }
                }

                this.tableLayoutPanel1.Controls.Add(label, 0, count);

                Label label1 = new Label();
                label1.AutoSize = true;
                label1.Dock = DockStyle.Fill;
                label1.Location = new System.Drawing.Point(0, 0);
                label1.Name = "vaerdi1";
                label1.Size = new System.Drawing.Size(35, 715);
                label1.Padding = new Padding(0, 2, this.pad.Right, 2);
                label1.Margin = new Padding(0);
                label1.TabIndex = 0;
                label1.Text = l.Value;
                if (count % 2 == 1)
                {
                    if (!string.IsNullOrWhiteSpace(l.Key) || !string.IsNullOrWhiteSpace(l.Value))
                    {
                        label1.BackColor = Color.LightGray;
                    }
                }
                this.tableLayoutPanel1.Controls.Add(label1, 1, count);
                // Assigns count + 1 to both values; after three pairs, RowCount is 3 and the next
                // row goes at index 3.
                this.tableLayoutPanel1.RowCount = count = count + 1;
            }

            // The panel is attached only after all its rows exist, and layout runs when the two
            // ResumeLayout calls release it.
            this.Controls.Add(this.tableLayoutPanel1);
            this.tableLayoutPanel1.ResumeLayout();
            this.ResumeLayout();

        }

        /// <summary>
        /// Hides the inherited Padding. Setting it changes neither the base control's padding nor
        /// the rows already built.
        /// </summary>
        public new Padding Padding
        {
            get
            {
                return this.pad;
            }

            set
            {
                this.pad = value;
            }
        }
    }
}
