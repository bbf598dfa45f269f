/*
 * Loads a MainWorkFlowViewModel, binds it as the data context, and saves it from either button.
 * Starting saves first, then replaces the child of the host passed in with a Question1 built from
 * the same providers, hosts and model.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Prinonia.UI.Wpf.Workflow.ViewModel;
using UserControl = System.Windows.Controls.UserControl;

namespace Prinonia.UI.Wpf.Workflow
{
    /// <summary>
    /// Start page of the quality-control workflow: the facts the reply letter needs, and the way
    /// into Question1, which hands back to this page when the user steps back from it.
    /// </summary>
    public partial class MainWorkFlowWindow : UserControl
    {
        private readonly Func<string> avNameProvider;
        private readonly ElementHost elementHost;
        private readonly Func<string> docPath;
        private readonly ElementHost popupElementHost;
        private readonly MainWorkFlowViewModel model = new MainWorkFlowViewModel();

        public MainWorkFlowWindow(Func<string> avNameProvider, ElementHost elementHost, Func<string> docPath,
            ElementHost popupElementHost)
        {
            this.avNameProvider = avNameProvider;
            this.elementHost = elementHost;
            this.docPath = docPath;
            this.popupElementHost = popupElementHost;
            InitializeComponent();
            // Load runs before DataContext is set, so bindings first read the loaded values.
            model.Load();
            DataContext = model;
        }

        private void SaveButton_OnClick(object sender, RoutedEventArgs e)
        {
            model.Save();
        }

        private void StartButton_OnClick(object sender, RoutedEventArgs e)
        {
            // Saving before the swap keeps this page's edits, because the control stops being the
            // host's child on the next line.
            model.Save();
            elementHost.Child = new Question1(new QuestionParameters(avNameProvider, elementHost, docPath, model,
                popupElementHost, 0, 0));
            // The host then sizes itself and fills its container for the new page.
            elementHost.AutoSize = true;
            elementHost.Dock = DockStyle.Fill;
        }
    }
}
