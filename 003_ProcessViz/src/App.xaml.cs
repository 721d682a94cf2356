/*
 * Application entry. Startup attaches two unhandled-exception handlers, runs the bootstrapper with
 * the first command-line argument, keeps its resource provider and sets the SciChart runtime
 * licence key. Exceptions on the UI dispatcher are swallowed. Any other unhandled exception is
 * shown, logged and ends the process, and a normal exit removes this instance from the settings.
 */
using System;
using System.Data;
using System.Windows;
using SOLRELIO.Localization;
using SOLRELIO.Windows;
using NLog;
using SOLRELIO.Common;
using ProcessViz.Infrastructure;

namespace ProcessViz
{
    /// <summary>
    /// Interaction logic for App.xaml
    /// </summary>
    public partial class App : Application
    {
        readonly Logger log = LogManager.GetCurrentClassLogger();

        private IResourceProvider _ResourseProvider;

        protected override void OnStartup(StartupEventArgs e)
        {
            base.OnStartup(e);
            // Attached before the bootstrapper runs, so failures during bootstrapping reach them.
            AppDomain.CurrentDomain.UnhandledException += CurrentDomain_UnhandledException;
            this.Dispatcher.UnhandledException += Dispatcher_UnhandledException;
            Bootstrapper bootstrapper = new Bootstrapper();
            bootstrapper.CommandLineArg = string.Empty;
            // Only the first argument is passed on; with none, it stays empty.
            if (e.Args.Length > 0)
            {
                bootstrapper.CommandLineArg = e.Args[0];
            }
            bootstrapper.Run();
            _ResourseProvider = bootstrapper.ResourceProvider;
            SciChart.Charting.Visuals.SciChartSurface.SetRuntimeLicenseKey(@"<SCICHART-RUNTIME-LICENSE-KEY>");
        }

        private void Dispatcher_UnhandledException(object sender, System.Windows.Threading.DispatcherUnhandledExceptionEventArgs e)
        {
            try
            {
                Exception exe = e.Exception;
            }
            finally
            {
                // Marking every dispatcher exception handled lets the application keep running.
                e.Handled = true;
            }
        }

        private void CurrentDomain_UnhandledException(object sender, System.UnhandledExceptionEventArgs e)
        {
            try
            {
                var exe = (Exception)e.ExceptionObject;
                DisplayErrorMessage(exe);
            }
            finally
            {
                // Runs in finally, so the process exits with code 0 even if showing the message
                // throws.
                Environment.Exit(0);
            }
        }

        protected override void OnExit(ExitEventArgs e)
        {
            base.OnExit(e);
            DVTSettings.RemoveCurrentInstance();
        }

        private void DisplayErrorMessage(Exception ex)
        {
            // Out-of-memory gets localized text from the bootstrapper's resource provider; every
            // other exception gets a fixed English message.
            if (ex is OutOfMemoryException)
            {
                DPIMessageBox.Show(this._ResourseProvider.GetString("OutOfMemory"), _ResourseProvider.GetString("Title"), DPIMessageBoxButtons.OK, MessageBoxImage.Error);
            }
            else
            {
                DPIMessageBox.Show("Whoops! Please contact the developers with the following information:\n\n" + ex.Message, "Fatal Error", DPIMessageBoxButtons.OK, MessageBoxImage.Hand);
            }
            log.Error("Please contact the developers with the following information:\n\n" + ex.Message+ex.StackTrace, "Fatal Error");
        }
    }
}
