/*
 * Exposes a Unity container through IDPIContainer, forwarding each registration and resolution
 * call unchanged. It either wraps a container supplied by the caller or creates its own, and in
 * both cases disposes that container when it is disposed.
 */
using System;
using SOLRELIO.UI;
using Microsoft.Practices.Unity;

namespace SOLRELIO.Core
{
    public class DPIContainer : IDPIContainer, IDisposable
    {
        private IUnityContainer _UnityContainer;

        public DPIContainer(IUnityContainer unityContainer)
        {
            _UnityContainer = unityContainer;
        }

        public DPIContainer()
        {
            _UnityContainer = new UnityContainer();
        }

        public void RegisterInstance(Type t, string name, object instance)
        {
            _UnityContainer.RegisterInstance(t, name, instance);
        }

        public void RegisterInstance(Type t, object instance)
        {
            _UnityContainer.RegisterInstance(t,instance);
        }

        public void RegisterInstance<TInterface>(string name, TInterface instance)
        {
            // The name separates several instances of the same interface; resolving with that name
            // returns this one.
            _UnityContainer.RegisterInstance(name, instance);
        }

        public void RegisterInstance<TInterface>(TInterface instance)
        {
            // Unity keeps an instance registered this way for the container's lifetime, so Resolve
            // returns that same object.
            _UnityContainer.RegisterInstance(instance);
        }

        public void RegisterInstanceWithLifetimeManager(Type t, object instance)
        {
            // Passes no lifetime manager, so it behaves the same as RegisterInstance(Type,
            // object).
            _UnityContainer.RegisterInstance(t, instance);
        }

        public void RegisterInstanceWithLifetimeManager<TInterface>(string name, TInterface instance)
        {
            _UnityContainer.RegisterInstance(name, instance, new ContainerControlledLifetimeManager());
        }

        public void RegisterInstanceWithLifetimeManager<TInterface>(TInterface instance)
        {
            _UnityContainer.RegisterInstance(instance, new ContainerControlledLifetimeManager());
        }

        public void RegisterTypeWithLifetimeManager(Type from, Type to)
        {
            // The first Resolve of from builds one instance of to, and every later Resolve on this
            // container returns that instance.
            _UnityContainer.RegisterType(from, to, new ContainerControlledLifetimeManager());
        }

        public object Resolve(Type t, string name)
        {
            // Unity throws ResolutionFailedException when the type or name cannot be built.
            return _UnityContainer.Resolve(t, name);
        }

        public object Resolve(Type t)
        {
            return _UnityContainer.Resolve(t);
        }

        public T Resolve<T>(string name)
        {
            return _UnityContainer.Resolve<T>(name);
        }

        public T Resolve<T>()
        {
            return _UnityContainer.Resolve<T>();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Also disposes a container passed to the constructor, so the caller must not keep using
        /// it afterwards.
        /// </summary>
        protected virtual void Dispose(bool disposable)
        {
            // The container holds itself as IDPIContainer and disposes it again while it is being
            // disposed; it is let go of first, so that the second call finds nothing to dispose.
            if(disposable && _UnityContainer != null)
            {
                IUnityContainer unityContainer = _UnityContainer;
                _UnityContainer = null;
                unityContainer.Dispose();
            }
        }

        
    }
}
