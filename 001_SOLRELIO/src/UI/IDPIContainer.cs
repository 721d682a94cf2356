/*
 * Declares a disposable registry in which instances and types are registered under a Type or type
 * argument, optionally with a name, and resolved back the same way.
 */
using System;
using SOLRELIO.Localization;
using SOLRELIO.Data;

namespace SOLRELIO.UI
{
    public interface IDPIContainer : IDisposable
    {
        /// <summary>
        /// Instances can be registered plainly or with a lifetime manager; the lifetime-manager
        /// forms have no Type-plus-name overload.
        /// </summary>
        void RegisterInstance(Type t, string name, object instance);
        void RegisterInstance(Type t, object instance);
        void RegisterInstance<TInterface>(string name, TInterface instance);
        void RegisterInstance<TInterface>(TInterface instance);
        void RegisterInstanceWithLifetimeManager(Type t, object instance);
        void RegisterInstanceWithLifetimeManager<TInterface>(string name, TInterface instance);
        void RegisterInstanceWithLifetimeManager<TInterface>(TInterface instance);
        void RegisterTypeWithLifetimeManager(Type from, Type to);
        /// <summary>
        /// Resolve mirrors the registration keys, a Type or type argument with or without a name;
        /// the non-generic forms return object, so the caller casts.
        /// </summary>
        object Resolve(Type t, string name);
        object Resolve(Type t);
        T Resolve<T>(string name);
        T Resolve<T>();
    }
}
