// Stand-in for Prism 4's regions (Microsoft.Practices.Prism.Regions, not served here). A region
// is a named list of views with one active view; it is made on first use by name. A ContentControl
// marked RegionManager.RegionName="..." inside an element that carries the region manager (the
// bootstrapper sets it on the shell, and it is inherited down the tree) shows that region's
// active view as its Content.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Practices.Prism.Regions
{
    public interface IRegionManager
    {
        IRegionCollection Regions { get; }

        IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate);
    }

    public interface IRegionCollection
    {
        IRegion this[string regionName] { get; }
    }

    public interface IRegion
    {
        IEnumerable<object> Views { get; }

        void Activate(object view);

        void Remove(object view);
    }

    public class RegionManager : IRegionManager, IRegionCollection
    {
        public static readonly DependencyProperty RegionNameProperty = DependencyProperty.RegisterAttached(
            "RegionName", typeof(string), typeof(RegionManager), new PropertyMetadata(null, OnHostChanged));

        public static readonly DependencyProperty RegionManagerProperty = DependencyProperty.RegisterAttached(
            "RegionManager", typeof(IRegionManager), typeof(RegionManager),
            new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.Inherits, OnHostChanged));

        private readonly Dictionary<string, Region> _Regions = new Dictionary<string, Region>();

        public static string GetRegionName(DependencyObject element)
        {
            return (string)element.GetValue(RegionNameProperty);
        }

        public static void SetRegionName(DependencyObject element, string value)
        {
            element.SetValue(RegionNameProperty, value);
        }

        public static IRegionManager GetRegionManager(DependencyObject element)
        {
            return (IRegionManager)element.GetValue(RegionManagerProperty);
        }

        public static void SetRegionManager(DependencyObject element, IRegionManager value)
        {
            element.SetValue(RegionManagerProperty, value);
        }

        public IRegionCollection Regions
        {
            get { return this; }
        }

        IRegion IRegionCollection.this[string regionName]
        {
            // An unknown name creates a new empty region in this stub. Prism's region collection
            // throws KeyNotFoundException for a name it does not hold.
            get { return GetRegion(regionName); }
        }

        public IRegionManager RegisterViewWithRegion(string regionName, Func<object> getContentDelegate)
        {
            // The delegate runs at once and its view joins the region now. Prism only records the
            // delegate and calls it when a region with that name is created.
            GetRegion(regionName).Add(getContentDelegate());
            return this;
        }

        private Region GetRegion(string regionName)
        {
            lock (_Regions)
            {
                Region region;
                if (!_Regions.TryGetValue(regionName, out region))
                {
                    region = new Region();
                    _Regions.Add(regionName, region);
                }
                return region;
            }
        }

        // Runs when a host gets its region name, or the region manager reaches it by inheritance.
        private static void OnHostChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var host = d as ContentControl;
            if (host == null)
            {
                return;
            }
            string regionName = GetRegionName(host);
            var manager = GetRegionManager(host) as RegionManager;
            if (regionName != null && manager != null)
            {
                manager.GetRegion(regionName).Attach(host);
            }
        }

        private sealed class Region : IRegion
        {
            private readonly List<object> _Views = new List<object>();
            private object _ActiveView;
            private ContentControl _Host;

            public IEnumerable<object> Views
            {
                get { return _Views; }
            }

            public void Add(object view)
            {
                _Views.Add(view);
                if (_ActiveView == null)
                {
                    SetActiveView(view);
                }
            }

            /// <summary>
            /// Any object can become active here, even one that is not in Views. Prism's region
            /// throws ArgumentException for a view it does not contain.
            /// </summary>
            public void Activate(object view)
            {
                SetActiveView(view);
            }

            public void Remove(object view)
            {
                _Views.Remove(view);
                if (view == _ActiveView)
                {
                    SetActiveView(_Views.FirstOrDefault());
                }
            }

            public void Attach(ContentControl host)
            {
                _Host = host;
                ShowActiveView();
            }

            private void SetActiveView(object view)
            {
                _ActiveView = view;
                ShowActiveView();
            }

            private void ShowActiveView()
            {
                ContentControl host = _Host;
                if (host == null)
                {
                    return;
                }
                if (host.Dispatcher.CheckAccess())
                {
                    host.Content = _ActiveView;
                }
                else
                {
                    host.Dispatcher.BeginInvoke(new Action(() => host.Content = _ActiveView));
                }
            }
        }
    }
}
