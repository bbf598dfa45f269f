/*
 * Code-behind for the navigation menu: after loading the XAML, it wraps the children of the main
 * navigation node in a RootViewModel and makes that the control's DataContext.
 */
namespace Prinonia.UI.Wpf.Workflow.Navigation
{
    using System.Linq;
    using System.Windows.Controls;

    using Prinonia.UI.Wpf.Workflow.Navigation.ViewModel;

    /// <summary>
    /// Interaction logic for NavigationMenuControl.xaml
    /// </summary>
    public partial class NavigationMenuControl : UserControl
    {
        public NavigationMenuControl()
        {
            this.InitializeComponent();
            var vm = new RootViewModel(NavigationData.Instance.MainNode.Children.ToArray());
            this.DataContext = vm;
        }
    }
}
