/*
 * Contract each assembly implements to register its services and name its resource dictionaries.
 */
using System.Collections.Generic;
using System.Windows;
using GalaSoft.MvvmLight.Ioc;

namespace Prinonia.UI.Wpf.Common.Configuration
{
    public interface IAssemblyConfiguration
    {
        void ConfigureIoC(ISimpleIoc ioc);

        IEnumerable<string> ListResourcesDirectories();
    }
}
