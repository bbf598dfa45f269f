/*
 * Finds configuration classes in a fixed list of application assemblies and applies them at
 * startup. LoadConfigurations loads each assembly from beside the executing one and instantiates
 * every type that implements IAssemblyConfiguration and has a public parameterless constructor.
 * Initialize hands that same list first to the resource step, which merges each configuration's
 * dictionaries only when no WPF Application exists yet. It then passes the list to the IoC step,
 * which registers services in SimpleIoc.Default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Prinonia.UI.Wpf.Common.Configuration;
using GalaSoft.MvvmLight.Ioc;
using CommonServiceLocator;
using System.IO;
using System.Reflection;

namespace Prinonia.UI.Wpf.Common
{
    public static class WpfApplicationConfigurationHelper
    {
        /// <summary>
        /// Configurations, and so merged dictionaries, follow this list's order, so Workflow
        /// resources are added after Common ones.
        /// </summary>
        private static readonly List<string> WpfAssemblyNames = new List<string> {
            "Prinonia.UI.Wpf.Common",
            "Prinonia.UI.Wpf.Workflow"};

        /// <summary>
        /// Pairs a configuration with its assembly's short name, which is used to build the pack
        /// URI for its resource directories.
        /// </summary>
        private class ConfigurationNode
        {
            public string AssemblyName { get; set; }
            public IAssemblyConfiguration Configuration { get; set; }
        }

        private static void EnsureApplicationInitialization(
            IEnumerable<ConfigurationNode> configurations
            )
        {
            //initialization standard wpf application
            if (Application.Current == null)
            {
                // Constructing the Application sets Application.Current, which the loop below
                // uses; OnExplicitShutdown keeps it alive after windows close, until Shutdown is
                // called.
                var app = new Application
                {
                    ShutdownMode = ShutdownMode.OnExplicitShutdown
                };

                foreach (var configuration in configurations)
                {
                    foreach (var resourceUri in configuration.Configuration
                        .ListResourcesDirectories())
                    {
                        // Each directory becomes a pack-style relative URI, e.g.
                        // "/Prinonia.UI.Wpf.Workflow;component/" plus the directory string; later
                        // dictionaries override earlier keys.
                        Application.Current.Resources.MergedDictionaries.Add(
                            Application.LoadComponent(
                                new Uri(
                                    "/" + configuration.AssemblyName + ";component/"
                                    + resourceUri,
                                    UriKind.Relative
                                    )
                                ) as ResourceDictionary
                            );
                    }

                }
            }
        }

        private static void EnsureIoCInitialization(
            IEnumerable<ConfigurationNode> configurations
            )
        {
            //default ioc provider registration
            if (!ServiceLocator.IsLocationProviderSet)
            {
                // An existing provider is left in place, yet the registrations below still go to
                // SimpleIoc.Default.
                ServiceLocator
                    .SetLocatorProvider(() => SimpleIoc.Default);
            }



            // Runs on every call, unlike the resource step, so calling Initialize twice runs
            // ConfigureIoC twice on each configuration.
            foreach (var configuration in configurations)
            {
                configuration.Configuration.ConfigureIoC(SimpleIoc.Default);
            }

        }

        public static void Initialize()
        {
            var configurations = LoadConfigurations();

            EnsureApplicationInitialization(configurations);
            EnsureIoCInitialization(configurations);
        }

        private static List<ConfigurationNode> LoadConfigurations()
        {
            // Directory of the assembly containing this helper; the listed DLLs must sit next to
            // it, or LoadFrom throws.
            var applicationPath = 
                Path.GetDirectoryName(Assembly
                    .GetExecutingAssembly().Location);

            // GetConstructor with EmptyTypes finds only a public parameterless constructor, so
            // types without one are skipped rather than failing in Activator.CreateInstance.
            return WpfAssemblyNames
                .SelectMany( assemblyName =>
                     Assembly.LoadFrom(Path.Combine(
                            applicationPath, 
                            assemblyName+".dll")
                     )
                    .GetTypes()
                    .Where( type => 
                        type.GetInterfaces().Contains(
                            typeof(IAssemblyConfiguration)
                            )
                     && type.GetConstructor(
                            System.Type.EmptyTypes
                            ) != null
                     )
                     .Select( type =>
                               new ConfigurationNode
                                {
                                    AssemblyName = assemblyName,
                                    Configuration = Activator.CreateInstance(type)
                                    as IAssemblyConfiguration
                                }
                            )
                )
              .ToList();                  
        }
    }
}
