using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Global;
using Prinonia.UI.Winforms.User_Controls;
using Prinonia.UI.Wpf.TableIndexViewer.Views;
using Prinonia.UI.Wpf.Workflow;
using Prinonia.UI.Wpf.Workflow.Navigation;

namespace Prinonia.UI.Winforms
{
    /// <summary>
    /// Hosts the WPF parts of the quality-control workflow in MainForm (Windows only). The
    /// workflow works on the AV whose test database GlobalSettings.TestFactory opens; its
    /// documents are looked up under GlobalSettings.PathToAvid.
    /// </summary>
    internal static class WorkflowHosting
    {
        internal static void HostStartPage(Control page)
        {
            // The column page (Question9) shows tables in these two viewers.
            Question9.TableViewer = Question9.TableViewer ?? new TableIndexViewer();
            Question9.ForeignKeyTableViewer = new TableIndexViewer();
            var host = new ElementHost { Dock = DockStyle.Fill };
            var popupHost = new ElementHost { Dock = DockStyle.Fill };
            host.Child = new MainWorkFlowWindow(() => GlobalSettings.TestFactory?.AVID.FullID, host,
                () => GlobalSettings.PathToAvid, popupHost);
            page.Controls.Add(host);
        }

        internal static void HostTestGroupSettings(Control page)
        {
            page.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = new WorkspaceCleanUpView2() });
        }

        internal static void OpenDocumentPopup()
        {
            QuestionHelper.OpenWindowIfClosed();
        }

        /// <summary>
        /// The floating table viewer is the one the column page (Question9) shows tables in.
        /// </summary>
        internal static Form ToggleTableViewer(MainForm parent, Form popup)
        {
            if (popup == null)
            {
                if (Question9.TableViewer == null)
                    Question9.TableViewer = new TableIndexViewer();
                popup = new PopupWindow(parent);
                popup.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = Question9.TableViewer });
            }

            Toggle(popup);
            return popup;
        }

        internal static Form ToggleNavigation(MainForm parent, Form popup)
        {
            if (popup == null)
            {
                var menu = new NavigationMenuControl();
                popup = new PopupWindow(parent, menu);
                popup.Controls.Add(new ElementHost { Dock = DockStyle.Fill, Child = menu });
            }

            Toggle(popup);
            return popup;
        }

        private static void Toggle(Form popup)
        {
            if (popup.Visible)
                popup.Hide();
            else
                popup.Show();
        }
    }
}
