/*
 * The user control's constructor builds a small tree of TreeViewItem nodes: one parent header with
 * three child items.
 */
using System.Windows.Controls;

namespace Prinonia.UI.Wpf.Workflow.Navigation.View
{

	/// <summary>
	/// Navigation tree control.
	/// </summary>
	public class NavigationControlTree : UserControl
	{
		public NavigationControlTree()
		{
			var north = new TreeViewItem { Header = "North America" };
			north.Items.Add(new TreeViewItem {Header = "USA"});
			north.Items.Add(new TreeViewItem { Header = "Canada" });
			north.Items.Add(new TreeViewItem { Header = "Mexico"});
		}
	}
}
