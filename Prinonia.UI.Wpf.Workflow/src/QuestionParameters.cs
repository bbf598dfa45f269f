/*
 * Bundles the host controls, view model, providers and counters that each question page receives
 * and passes on to the next; the two Func<string> members are called where they are used, so
 * callers get the value current at that moment.
 */
using System;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using Prinonia.UI.Wpf.Workflow.ViewModel;

namespace Prinonia.UI.Wpf.Workflow
{
    public class QuestionParameters
    {
        /// <summary>
        /// Stores each argument as given. All properties stay settable, so a change made by one
        /// page is seen by every page holding the same instance.
        /// </summary>
        public QuestionParameters(Func<string> avNameProvider, ElementHost elementHost, Func<string> docPath, MainWorkFlowViewModel model, 
            ElementHost thePopupElementHost, int typeNumber, int documentNo)
        {
            AvNameProvider = avNameProvider;
            ElementHost = elementHost;
            DocPath = docPath;
            Model = model;
            ThePopupElementHost = thePopupElementHost;
            TypeNumber = typeNumber;
            DocumentNo = documentNo;
        }

        public Func<string> AvNameProvider { get; set; }
        public Func<string> DocPath { get; set; }
        public int DocumentNo { get; set; }
        public ElementHost ElementHost { get; set; }
        public MainWorkFlowViewModel Model { get; set; }
        public ElementHost ThePopupElementHost { get; set; }
        public int TypeNumber { get; set; }
    }
}
