// Stand-in for Prism 4's modularity (Microsoft.Practices.Prism.Modularity, not served here): the
// catalog that Bootstrapper.ConfigureModuleCatalog fills with AddModule(typeof(...)) and the
// IModule that each listed module implements. UnityBootstrapper.Run creates and initializes them.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Modularity
{
    public interface IModule
    {
        void Initialize();
    }

    public class ModuleCatalog
    {
        private readonly List<Type> _Modules = new List<Type>();

        internal IEnumerable<Type> Modules
        {
            get { return _Modules; }
        }

        public void AddModule(Type moduleType)
        {
            _Modules.Add(moduleType);
        }
    }
}
