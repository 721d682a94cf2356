/*
 * Shows a borderless, draggable pop-up whose list box displays the given AnnotaionDataItems. It
 * publishes true on EventToAlert once it closes, whether through OK, Escape or Space.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Microsoft.Practices.Unity;
using Microsoft.Practices.Prism.Events;

namespace ProcessViz.Desktop
{
    /// <summary>
    /// Interaction logic for AlertChangeLogDetails.xaml
    /// </summary>
    public partial class AlertChangeLogDetails : Window
    {
        protected IUnityContainer Container { get; set; }
        public IEventAggregator Eventaggregator 
        {
            get;
            set; 
        }
        List<AnnotaionDataItems> _AlertsToolTip = new List<AnnotaionDataItems>();
        public List<AnnotaionDataItems> AlertsToolTip
        {
            get 
            {
                return _AlertsToolTip;
            }
            set
            {
                _AlertsToolTip = value;
            }
        }

        /// <summary>
        /// The window has WindowStyle None and so no title bar; dragging anywhere on it moves it
        /// instead.
        /// </summary>
        private void WindowMouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            this.DragMove();
        }
        public AlertChangeLogDetails(List<AnnotaionDataItems> Alerts, IUnityContainer container, IEventAggregator eventagrre)
        {
            this.Container = container;
            this.Eventaggregator = eventagrre;
            // Must run before alertTool is touched, because InitializeComponent creates that list
            // box from the XAML.
            InitializeComponent();
            this.AlertsToolTip = Alerts;
            // Bound to the very list passed in; items added later do not appear, since List raises
            // no change notifications, and replacing AlertsToolTip does not rebind it.
            this.alertTool.ItemsSource = Alerts;
            PreviewKeyDown += new KeyEventHandler(HandleEsc);

        }

        /// <summary>
        /// PreviewKeyDown tunnels from the window first, so these keys close it even when a child
        /// control has focus.
        /// </summary>
        private void HandleEsc(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Escape || e.Key == Key.Space)
                Close();
        }

        private void ButtonClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            this.Eventaggregator.GetEvent<EventToAlert>().Publish(true);
        }

    }
}
