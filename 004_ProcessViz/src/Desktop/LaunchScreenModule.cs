/*
 * The module that the bootstrapper lists: once the shell is up, it puts the launch screen into the
 * shell's content region.
 */
using Microsoft.Practices.Prism.Modularity;
using Microsoft.Practices.Prism.Regions;
using Microsoft.Practices.Unity;
using ProcessViz.Infrastructure;

namespace ProcessViz.Desktop
{
    public class LaunchScreenModule : IModule
    {
        private readonly IUnityContainer _Container;
        private readonly IRegionManager _RegionManager;

        public LaunchScreenModule(IUnityContainer container, IRegionManager regionManager)
        {
            _Container = container;
            _RegionManager = regionManager;
        }

        public void Initialize()
        {
            _RegionManager.RegisterViewWithRegion(RegionNames.ContentRegion, () => _Container.Resolve<LaunchScreenView>());
        }
    }
}
