/*
 * A Windows Forms popup sized to two thirds of the primary screen, optionally holding a navigation
 * menu control or a document viewer. Closing it only hides it and records that in a static flag,
 * so the owning MainForm can show the same instance again. Control-key shortcuts are routed back
 * to that MainForm, and paging keys go to the viewer when one was supplied.
 */
using System.Windows.Forms;
using Prinonia.UI.Wpf.Workflow;
using Prinonia.UI.Wpf.Workflow.Navigation;
using Global;
using Screen = System.Windows.Forms.Screen;

namespace Prinonia.UI.Winforms
{
    public class PopupWindow : Form
    {
        private MainForm mainForm;

        /// <summary>
        /// Static, so one flag is shared by every popup: each constructor clears it and any close
        /// sets it.
        /// </summary>
        public static bool Hidden;

        private readonly DocViewer tiffViewer;

        private readonly NavigationMenuControl navigationMenuControl;

        public PopupWindow(Form parent)
        {
            // The cast throws if parent is not a MainForm, and the shortcuts in ProcessCmdKey
            // depend on it.
            mainForm = (MainForm)parent;
            // Integer arithmetic multiplies first, so a 1080-pixel-high screen gives 1080*2/3 =
            // 720.
            Height = Screen.PrimaryScreen.Bounds.Height*2/3;
            Width = Screen.PrimaryScreen.Bounds.Width*2/3;
            Hidden = false;
            Icon = GlobalSettings.IconResource;
        }

        public PopupWindow(Form parent, NavigationMenuControl subwindow)
        {
            mainForm = (MainForm)parent;
            Height = Screen.PrimaryScreen.Bounds.Height*2/3;
            Width = Screen.PrimaryScreen.Bounds.Width*2/3;
            Hidden = false;
            Icon = GlobalSettings.IconResource;
            navigationMenuControl = subwindow;
        }

        public PopupWindow(Form parent, DocViewer tiffViewer)
        {
            mainForm = (MainForm) parent;
            Height = Screen.PrimaryScreen.Bounds.Height*2/3;
            Width = Screen.PrimaryScreen.Bounds.Width*2/3;
            Hidden = false;
            Icon = GlobalSettings.IconResource;
            this.tiffViewer = tiffViewer;
        }

        protected override void OnFormClosing(FormClosingEventArgs e)
        {
            Hide();
            // Cancelling keeps the form from being disposed, so it can be shown again later.
            e.Cancel = true;
            Hidden = true;
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // This runs before focused child controls see the key, and returning true consumes it.
            // Paging keys are swallowed even when there is no viewer, because the null-conditional
            // calls simply do nothing.
            switch (keyData)
            {
                case Keys.D | Keys.Control:
                    mainForm.OpenDocumentPopup();
                    return true;
                case Keys.T | Keys.Control:
                    mainForm.ToggleFloatTableViewer();
                    return true;
                case Keys.N | Keys.Control:
                    mainForm.ToggleNavigationPopup();
                    return true;
                case Keys.K | Keys.Control:
                    tiffViewer?.NextPage();
                    return true;
                case Keys.NumPad6:
                    tiffViewer?.NextPage();
                    return true;
                case Keys.J | Keys.Control:
                    tiffViewer?.PreviousPage();
                    return true;
                case Keys.NumPad4:
                    tiffViewer?.PreviousPage();
                    return true;
                default:
                    return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        protected override void OnPreviewKeyDown(PreviewKeyDownEventArgs e)
        {
            // Arrow keys are normally used to move focus; marking them as input keys lets
            // OnKeyDown receive them.
            if (e.KeyCode == Keys.Right || e.KeyCode == Keys.Left)
            {
                e.IsInputKey = true;
            }

            base.OnPreviewKeyDown(e);
        }

        protected override void OnKeyDown(KeyEventArgs keyEventArgs)
        {
            base.OnKeyDown(keyEventArgs);
            switch (keyEventArgs.KeyCode)
            {
                case Keys.Left:
                    tiffViewer?.PreviousPage();
                    break;
                case Keys.Right:
                    tiffViewer?.NextPage();
                    break;
            }
        }
    }
}
