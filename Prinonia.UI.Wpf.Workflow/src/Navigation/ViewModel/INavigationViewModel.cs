/*
 * A view model contract that exposes a read-only sequence of navigation nodes and a Load method.
 */
using System.Collections.Generic;
using Telvevio.DomainEntities.Navigation;

namespace Prinonia.UI.Wpf.Workflow.Navigation.ViewModel
{
    public interface INavigationViewModel
    {
        IEnumerable<NodeEntry> NavigationNodes { get; }

        void Load();
    }
}
