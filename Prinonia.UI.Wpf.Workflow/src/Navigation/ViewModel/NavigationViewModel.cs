using System.Collections.ObjectModel;
using System.Linq;
using System.Collections.Generic;
using System.Windows;
using Telvevio.DomainEntities.Documents;
using Telvevio.DomainEntities.Navigation;
using GalaSoft.MvvmLight;
using GalaSoft.MvvmLight.Command;
using Global;
using NodeEntry = Telvevio.DomainEntities.Navigation.NodeEntry;

namespace Prinonia.UI.Wpf.Workflow.Navigation.ViewModel
{
    public class NavigationViewModel : ViewModelBase, INavigationViewModel
    {

        /// <summary>
        /// List of nodes
        /// </summary>
        private ObservableCollection<NodeEntry> nodes;

        /// <summary>
        /// Domainlayer containing all navnodes
        /// </summary>
        private NavigationData navigationData;

        /// <summary>
        /// testdatabase
        /// </summary>
        private object _testDB;

        /// <summary>
        /// Converts the given list into a ObservableCollection.
        /// </summary>
        /// <param name="aList"></param>
        /// <returns></returns>
        private static ObservableCollection<NodeEntry> ConvertList(IEnumerable<NodeEntry> aList)
        {
            var nodeList = new ObservableCollection<NodeEntry>();
            foreach (var p in aList)
                    nodeList.Add(p);
            return nodeList;
        }

        /// <summary>
        /// Loads the nodes for the navigation model.
        /// </summary>
        public void Load()
        {
            // Clearing first means NavigationNodes is an empty list, never null, when no test
            // factory is set.
            nodes = new ObservableCollection<NodeEntry>();
            if (GlobalSettings.TestFactory == null) return;
            navigationData = NavigationData.Instance;
            // Only the children of the main node are listed; the main node itself is not.
            nodes = ConvertList(navigationData.MainNode.Children.ToList());

            // Raised only after a full load, so the early return leaves bound views showing their
            // old contents.
            RaisePropertyChanged("NavigationNodes");
        }



        /// <summary>
        /// The step nodes. to be colored in the navigation window.
        /// </summary>
        public IEnumerable<NodeEntry> NavigationNodes
        {
            get { return nodes; }
        }


        /// <summary>
        /// Gets the submission agreement steps.
        /// </summary>
        /// <returns></returns>
        public IEnumerable<NodeEntry> GetABSteps()
        {
            // Depends on Load having set navigationData; calling this before a full Load throws a
            // null reference.
            return navigationData.GetSubmissionAgreementNodes();
        }

    }

    public class Step
    {
        /// <summary>
        /// Members starts empty rather than null so callers can add without a check.
        /// </summary>
        public Step()
        {
            // Default constructor
            Members = new ObservableCollection<NodeEntry>();
        }

        public string Description { get; set; }
        public ObservableCollection<NodeEntry> Members { get; set; }
        public string Name { get; set; }
        public string ShortDescription { get; set; }
    }
}
