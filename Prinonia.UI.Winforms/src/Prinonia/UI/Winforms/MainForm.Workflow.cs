using System;
using System.Windows.Forms;

namespace Prinonia.UI.Winforms
{
    /// <summary>
    /// The quality-control workflow's entries: its start page and the test-group settings as
    /// tabs, and the document, table-viewer and navigation popups that Ctrl+D, Ctrl+T and Ctrl+N
    /// open, here and in each popup.
    /// Everything WPF stays in WorkflowHosting, so this window also opens where WPF is missing.
    /// </summary>
    public partial class MainForm
    {
        private Form tableViewerPopup;

        private Form navigationPopup;

        private void AddWorkflowTabs()
        {
            AddWpfTab("Kvalitetskontrol", WorkflowHosting.HostStartPage);
            AddWpfTab("Testgrupper", WorkflowHosting.HostTestGroupSettings);
        }

        /// <summary>
        /// The tab's content is made the first time the tab is shown; where WPF cannot be loaded
        /// the tab says so instead.
        /// </summary>
        private void AddWpfTab(string title, Action<Control> fill)
        {
            var page = new TabPage(title);
            tabControl.TabPages.Add(page);
            EventHandler fillWhenShown = (sender, e) =>
            {
                if (tabControl.SelectedTab != page || page.Controls.Count > 0)
                    return;
                try
                {
                    fill(page);
                }
                catch (Exception ex)
                {
                    page.Controls.Add(new Label { Dock = DockStyle.Fill, Text = "Kræver Windows (WPF): " + ex.Message });
                }
            };
            tabControl.SelectedIndexChanged += fillWhenShown;
            Shown += fillWhenShown;
        }

        /// <summary>
        /// The popups' shortcuts, answered as PopupWindow answers them.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            switch (keyData)
            {
                case Keys.D | Keys.Control:
                    OpenDocumentPopup();
                    return true;
                case Keys.T | Keys.Control:
                    ToggleFloatTableViewer();
                    return true;
                case Keys.N | Keys.Control:
                    ToggleNavigationPopup();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        public void OpenDocumentPopup()
        {
            WorkflowHosting.OpenDocumentPopup();
        }

        public void ToggleFloatTableViewer()
        {
            tableViewerPopup = WorkflowHosting.ToggleTableViewer(this, tableViewerPopup);
        }

        public void ToggleNavigationPopup()
        {
            navigationPopup = WorkflowHosting.ToggleNavigation(this, navigationPopup);
        }
    }
}
