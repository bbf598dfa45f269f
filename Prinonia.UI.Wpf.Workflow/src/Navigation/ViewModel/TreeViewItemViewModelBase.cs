/*
 * Base view model for navigation tree items whose children can load lazily. A lazy item begins
 * with one shared placeholder child, so the tree can show an expander before anything is loaded.
 * The first time IsExpanded is set, the placeholder is swapped for the real children from
 * LoadChildren, which subclasses override. Expanding an item also expands every ancestor.
 */
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Prinonia.UI.Wpf.Workflow.Navigation.ViewModel
{
    /// <summary>
    /// Base of the navigation tree's items. A lazily loaded item holds one placeholder child
    /// until it is first expanded; then the placeholder is removed and LoadChildren fills it.
    /// </summary>
    public class TreeViewItemViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// A single static instance is shared by every lazy item, and HasDummyChild recognises it
        /// by reference.
        /// </summary>
        private static readonly TreeViewItemViewModel DummyChild = new TreeViewItemViewModel();

        private bool isExpanded;

        protected TreeViewItemViewModel(TreeViewItemViewModel parent, bool lazyLoadChildren)
        {
            Parent = parent;
            Children = new ObservableCollection<TreeViewItemViewModel>();

            if (lazyLoadChildren)
                Children.Add(DummyChild);
        }

        /// <summary>
        /// Builds only the shared placeholder, which has no parent and no children collection.
        /// </summary>
        private TreeViewItemViewModel()
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        public ObservableCollection<TreeViewItemViewModel> Children { get; }

        public TreeViewItemViewModel Parent { get; }

        public bool HasDummyChild => Children.Count == 1 && Children[0] == DummyChild;

        public bool IsExpanded
        {
            get { return isExpanded; }
            set
            {
                if (value != isExpanded)
                {
                    isExpanded = value;
                    OnPropertyChanged(nameof(IsExpanded));
                }

                // This walks up the chain even when the value did not change. Ancestors are
                // therefore expanded, and load their own children, before this item loads its own.
                if (isExpanded && Parent != null)
                    Parent.IsExpanded = true;

                // This check does not depend on the value, so setting IsExpanded to false on an
                // unloaded item also loads its children. Because the placeholder is removed before
                // LoadChildren runs, later sets do not load again.
                if (HasDummyChild)
                {
                    Children.Remove(DummyChild);
                    LoadChildren();
                }
            }
        }

        protected virtual void LoadChildren()
        {
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
