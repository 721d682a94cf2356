/*
 * Starts the application through Prism's Unity bootstrapper and sets up shared services before any
 * window appears. CreateShell builds the localization provider from the executable's folder and
 * applies the saved language. It then enforces the single-instance restriction, shows a splash
 * screen, registers shared singletons and resolves and shows the Shell. InitializeShell makes that
 * Shell the WPF main window, and ConfigureModuleCatalog queues the launch screen module for Prism
 * to load.
 */
using System;
using System.IO;
using System.Reflection;
using System.Resources;
using System.Windows;

using SOLRELIO.Core;
using SOLRELIO.Localization;
using DPI.Util;

using DVT;

using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.UnityExtensions;
using Microsoft.Practices.Unity;

using ProcessViz.Desktop;
using RecentFileList;
using ProcessViz.Infrastructure;

namespace ProcessViz
{
    /// <summary>
    /// Main Bootstrapper
    /// Contains all initialization for the entire system
    /// This takes the place of app.config
    /// </summary>
    public class Bootstrapper : UnityBootstrapper
    {
        /// <summary>
        /// Same instance that is registered as a singleton in CreateShell and passed to the Shell.
        /// </summary>
        public ResourceProvider ResourceProvider;

        public string CommandLineArg { get; set; }

        protected override DependencyObject CreateShell()
        {
            // Localization resources are loaded from the folder that holds the running assembly,
            // not from the working directory.
            SOLRELIOPackage package = new SOLRELIOPackage(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location));
            ResourceProvider = this.Container.Resolve<ResourceProvider>();
            ResourceProvider.Package = package;
            ResourceProvider.SetCurrentUICulture(DVTSettings.Language);
            // Registering after configuring means every later Resolve<ResourceProvider>, including
            // the one in Shell's constructor, gets this same configured instance.
            this.Container.RegisterInstance<ResourceProvider>(ResourceProvider, new ContainerControlledLifetimeManager());

            if (!PackUtil.InstanceRestriction("Bootstrapper"))
            {
                // Another instance is already running, so that window is brought forward and this
                // process shuts down without creating a shell.
                ForegroundSetting.BringApplicationFront("ProcessViz", Convert.ToInt32(DVTSettings.RestrictionId));
                Application.Current.Shutdown();
                return null;
            }

            Splasher.Splash = new SplashControl();
            Splasher.ShowSplash();
            // Registered under a name before Shell is resolved, so anything built while resolving
            // Shell can ask for the argument by that name.
            this.Container.RegisterInstance("CommandLineArg", CommandLineArg);
            var shell = this.Container.Resolve<Shell>();
            shell.ResourceProviderInitialization(ResourceProvider);
            this.Container.RegisterInstance<Shell>(shell, new ContainerControlledLifetimeManager());
            this.Container.RegisterType<RegistryPersister>("RecentFileList", new ContainerControlledLifetimeManager());
            AverageGapInFile averageGap = new AverageGapInFile();
            this.Container.RegisterInstance<AverageGapInFile>("AverageGapInFile", averageGap, new ContainerControlledLifetimeManager());
            new DVTMessageBox(this.Container, ResourceProvider);
            shell.Show();
            Splasher.CloseSplash();
            shell.Activate();
            DVTSettings.ProcessVizLicensed = "True";
            return shell;
        }

        protected override void InitializeShell()
        {
            base.InitializeShell();
            // The cast assumes the shell returned by CreateShell is a Window.
            Application.Current.MainWindow = (Window)this.Shell;
        }

        protected override void ConfigureModuleCatalog()
        {
            base.ConfigureModuleCatalog();
            ModuleCatalog catalog = (ModuleCatalog)this.ModuleCatalog;
            catalog.AddModule(typeof(LaunchScreenModule));
        }
    }
}
