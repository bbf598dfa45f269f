using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Global;
using Size = System.Drawing.Size;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// A windows handling class. Can be constructed multiple ways.
    /// </summary>
    public class PopupWindow : Form
    {
        /// <summary>
        /// Shows the unique values of a column in a list.
        /// </summary>
        /// <param name="list">The list of values for each unique value. (some columns has blank values, that we need to show too, so Object is used instead. empty string or string.empty is used for blank)</param>
        /// <param name="noDistinctValues"></param>
        public PopupWindow(IEnumerable<Tuple<int, string>> list, string noDistinctValues)
        {
            // An empty list leaves a bare form without an icon, title or size.
            if (!list.Any()) return;

            Icon = GlobalSettings.IconResource;
            // The title shows how many values are listed out of the total distinct count the
            // caller passed in.
            Text = string.Format("Unikke kolonne værdier  (Viser {0} af {1})", list.Count(), noDistinctValues);


            SetFormSize();
            var lb = new ListBox
            {
                Dock = DockStyle.Fill,
                AutoSize = true
            };

            foreach (var item in list)
                lb.Items.Add(item.Item2);

            Controls.Add(lb);
        }

        public PopupWindow()
        {
            Icon = GlobalSettings.IconResource;
        }

        public static DocViewer DocViewer;

        public PopupWindow(DocViewer docViewer, bool ignore = false)
        {
            Icon = GlobalSettings.IconResource;
            docViewer.SetForm(this);

            // Uses the shared Hidden flag: unless the viewer is marked hidden or ignore is true,
            // the form is only linked to the viewer and not shown, and the static DocViewer stays
            // as it was.
            if (!Workflow.DocViewer.Hidden & !ignore) return;

            Show();
            SetFormSize();
           
            Workflow.DocViewer.Hidden = false;
            DocViewer = docViewer;
        }

        /// <summary>
        /// Closing only hides the form so the shared instance can be shown again; the position is
        /// saved every time.
        /// </summary>
        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Hide();
            e.Cancel = true;
            if (DocViewer != null)
                Workflow.DocViewer.Hidden = true;
            SaveWindowPosition();
        }


        protected override void OnLoad(EventArgs e)
        {
            RestoreWindowPosition();
        }

        private void SetFormSize()
        {
            // A saved layout takes priority; the two-thirds-of-screen default is used only before
            // the first save.
            if (Properties.Settings.Default.FormHasSetDefaults) return;

            Height = Screen.PrimaryScreen.Bounds.Height * 2 / 3;
            Width = Screen.PrimaryScreen.Bounds.Width * 2 / 3;
        }

        /// <summary>
        /// Loads the saved setting of the window
        /// </summary>
        private void RestoreWindowPosition()
        {
            if (!Properties.Settings.Default.FormHasSetDefaults) return;

            Location = Properties.Settings.Default.FormLocation;
            Size = Properties.Settings.Default.FormSize;
            WindowState = Properties.Settings.Default.FormWindowState;
        }

        /// <summary>
        /// Saves the settingsof the form so when the form reopens it does so in the last user defined properties
        /// </summary>
        private void SaveWindowPosition()
        {
            // When maximized or minimized, the normal bounds are stored so a restore returns to a
            // usable size.
            Properties.Settings.Default.FormLocation = (WindowState == FormWindowState.Normal) ? Location : RestoreBounds.Location;
            Properties.Settings.Default.FormSize = (WindowState == FormWindowState.Normal) ? Size : RestoreBounds.Size;
            Properties.Settings.Default.FormWindowState = WindowState;
            Properties.Settings.Default.FormHasSetDefaults = true;
            Properties.Settings.Default.Save();
        }
    }
}
