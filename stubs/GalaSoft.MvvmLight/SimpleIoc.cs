// Stand-in for MVVM Light's GalaSoft.MvvmLight.Ioc.SimpleIoc and GalaSoft.MvvmLight.Threading.DispatcherHelper:
// only the members DorreVia calls, written from its callers. SimpleIoc is a CommonServiceLocator IServiceLocator.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Threading;
using CommonServiceLocator;

namespace GalaSoft.MvvmLight.Ioc
{
    /// <summary>Registers types or factories and hands out one shared instance each, building constructor arguments from the container.</summary>
    public class SimpleIoc : ServiceLocatorImplBase
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();
        private readonly Dictionary<Type, object> _instances = new Dictionary<Type, object>();

        public static SimpleIoc Default { get; } = new SimpleIoc();

        public void Register<TClass>() where TClass : class => Register<TClass>(false);

        public void Register<TClass>(bool createInstanceImmediately) where TClass : class
        {
            Register(typeof(TClass), () => Create(typeof(TClass)), createInstanceImmediately);
        }

        public void Register<TClass>(Func<TClass> factory) where TClass : class
        {
            Register(typeof(TClass), factory, false);
        }

        public bool IsRegistered<T>()
        {
            lock (_factories)
                return _factories.ContainsKey(typeof(T));
        }

        private void Register(Type type, Func<object> factory, bool createInstanceImmediately)
        {
            lock (_factories)
            {
                if (_factories.ContainsKey(type))
                    return;
                _factories[type] = factory;
            }
            if (createInstanceImmediately)
                DoGetInstance(type, null);
        }

        private object Create(Type type)
        {
            var ctor = type.GetConstructors().OrderBy(c => c.GetParameters().Length).FirstOrDefault()
                ?? throw new ActivationException("No public constructor on " + type.FullName);
            return ctor.Invoke(ctor.GetParameters().Select(p => DoGetInstance(p.ParameterType, null)).ToArray());
        }

        protected override object DoGetInstance(Type serviceType, string key)
        {
            Func<object> factory;
            lock (_factories)
            {
                if (_instances.TryGetValue(serviceType, out var existing))
                    return existing;
                if (!_factories.TryGetValue(serviceType, out factory))
                    throw new ActivationException("Type not registered: " + serviceType.FullName);
            }
            var instance = factory();
            lock (_factories)
            {
                if (_instances.TryGetValue(serviceType, out var existing))
                    return existing;
                _instances[serviceType] = instance;
            }
            return instance;
        }

        protected override IEnumerable<object> DoGetAllInstances(Type serviceType)
        {
            lock (_factories)
                if (!_factories.ContainsKey(serviceType))
                    return Enumerable.Empty<object>();
            return new[] { DoGetInstance(serviceType, null) };
        }
    }
}

namespace GalaSoft.MvvmLight.Threading
{
    public static class DispatcherHelper
    {
        /// <summary>The dispatcher of the application's UI thread.</summary>
        public static Dispatcher UIDispatcher => Application.Current?.Dispatcher;
    }
}
