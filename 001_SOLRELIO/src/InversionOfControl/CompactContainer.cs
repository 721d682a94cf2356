/*
 * Small dependency container. Components are registered under a unique key, either as a type to
 * build (AddComponent) or as a ready instance (AddComponentInstance), each for a service type.
 * Resolve finds a component by key or by service type and builds it once: the constructor with the
 * most parameters that can all be supplied is used, where a string parameter takes the string
 * registered under the parameter's name (for example "name" or "value") and any other parameter
 * takes the component registered for its type (the one under the parameter's name first). The
 * built instance is kept, so later resolutions give the same object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace InversionOfControl
{
    /// <summary>
    /// One registration of a CompactContainer.
    /// </summary>
    public class ComponentInfo
    {
        public ComponentInfo(string key, Type service, Type implementation, object instance)
        {
            Key = key;
            Service = service;
            Implementation = implementation;
            Instance = instance;
        }

        public string Key { get; private set; }

        public Type Service { get; private set; }

        public Type Implementation { get; private set; }

        /// <summary>
        /// The registered instance, or the one built by the first resolution; null before that.
        /// </summary>
        public object Instance { get; internal set; }
    }

    /// <summary>
    /// The registrations of a CompactContainer in the order they were added.
    /// </summary>
    public class ComponentCollection : List<ComponentInfo>
    {
        /// <summary>
        /// The components whose service or implementation is the given type or derives from it.
        /// </summary>
        public ComponentInfo[] GetAllImplementorsFor(Type service)
        {
            return this.Where(component => service.IsAssignableFrom(component.Service) || service.IsAssignableFrom(component.Implementation)).ToArray();
        }

        internal ComponentInfo Find(string key)
        {
            return this.FirstOrDefault(component => component.Key == key);
        }
    }

    public class CompactContainer
    {
        private readonly ComponentCollection _Components = new ComponentCollection();

        public ComponentCollection Components
        {
            get { return _Components; }
        }

        public void AddComponent(string key, Type implementation)
        {
            AddComponent(key, implementation, implementation);
        }

        public void AddComponent(string key, Type service, Type implementation)
        {
            if (implementation == null)
            {
                throw new ArgumentNullException("implementation", "No type to build for component " + key);
            }
            if (!service.IsAssignableFrom(implementation))
            {
                throw new ArgumentException(implementation + " does not implement " + service + " for component " + key);
            }
            Add(new ComponentInfo(key, service, implementation, null));
        }

        public void AddComponentInstance(string key, object instance)
        {
            if (instance == null)
            {
                throw new ArgumentNullException("instance", "No instance for component " + key);
            }
            AddComponentInstance(key, instance.GetType(), instance);
        }

        public void AddComponentInstance(string key, Type service, object instance)
        {
            Add(new ComponentInfo(key, service, instance != null ? instance.GetType() : null, instance));
        }

        public void RemoveComponent(string key, Type service)
        {
            ComponentInfo component = _Components.Find(key);
            if (component == null || (service != null && !service.IsAssignableFrom(component.Service)))
            {
                throw new ArgumentException("No component " + key + " of type " + service);
            }
            _Components.Remove(component);
        }

        public T Resolve<T>()
        {
            ComponentInfo component = FindForType(typeof(T), null);
            if (component == null)
            {
                throw new ArgumentException("No component for " + typeof(T));
            }
            return (T)GetInstance(component);
        }

        public T Resolve<T>(string key)
        {
            return (T)Resolve(key, typeof(T));
        }

        public object Resolve(string key, Type service)
        {
            ComponentInfo component = _Components.Find(key);
            if (component == null)
            {
                throw new ArgumentException("No component " + key);
            }
            object instance = GetInstance(component);
            if (service != null && instance != null && !service.IsInstanceOfType(instance))
            {
                throw new InvalidCastException("Component " + key + " is not a " + service);
            }
            return instance;
        }

        private void Add(ComponentInfo component)
        {
            if (string.IsNullOrEmpty(component.Key))
            {
                throw new ArgumentNullException("key");
            }
            if (_Components.Find(component.Key) != null)
            {
                throw new ArgumentException("A component " + component.Key + " is already registered");
            }
            _Components.Add(component);
        }

        /// <summary>
        /// The component for a type: the one registered under the given name when it fits, else the
        /// first registered for exactly that service, else the first whose type fits.
        /// </summary>
        private ComponentInfo FindForType(Type type, string name)
        {
            if (name != null)
            {
                ComponentInfo named = _Components.Find(name);
                if (named != null && Fits(named, type))
                {
                    return named;
                }
            }
            return _Components.FirstOrDefault(component => component.Service == type)
                ?? _Components.FirstOrDefault(component => Fits(component, type));
        }

        private static bool Fits(ComponentInfo component, Type type)
        {
            return type.IsAssignableFrom(component.Service) || type.IsAssignableFrom(component.Implementation);
        }

        private object GetInstance(ComponentInfo component)
        {
            if (component.Instance != null || component.Implementation == null)
            {
                return component.Instance;
            }
            ConstructorInfo[] constructors = component.Implementation.GetConstructors()
                .OrderByDescending(constructor => constructor.GetParameters().Length).ToArray();
            foreach (ConstructorInfo constructor in constructors)
            {
                ParameterInfo[] parameters = constructor.GetParameters();
                ComponentInfo[] arguments = new ComponentInfo[parameters.Length];
                bool satisfied = true;
                for (int i = 0; i < parameters.Length && satisfied; i++)
                {
                    arguments[i] = FindArgument(parameters[i], component);
                    satisfied = arguments[i] != null;
                }
                if (satisfied)
                {
                    object[] values = new object[arguments.Length];
                    for (int i = 0; i < arguments.Length; i++)
                    {
                        values[i] = GetInstance(arguments[i]);
                    }
                    component.Instance = constructor.Invoke(values);
                    return component.Instance;
                }
            }
            throw new InvalidOperationException("No constructor of " + component.Implementation + " can be supplied from the registered components");
        }

        private ComponentInfo FindArgument(ParameterInfo parameter, ComponentInfo owner)
        {
            Type type = parameter.ParameterType;
            ComponentInfo argument;
            if (type == typeof(string))
            {
                argument = _Components.Find(parameter.Name);
                return argument != null && (argument.Service == typeof(string) || argument.Instance is string) ? argument : null;
            }
            argument = FindForType(type, parameter.Name);
            return argument == owner ? null : argument;
        }
    }
}
