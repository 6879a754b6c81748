// Host stand-in: the host IDE's component model (PELTELOR.ElreVia.Core.ComponentModel). The start
// registers services and classes here; InjectDependencies fills a plug-in's attributed provider
// properties from those registrations, as the host does when it loads a plug-in.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace PELTELOR.ElreVia.Core.ComponentModel
{
    public interface IDependencyInjectable
    {
        void InjectionComplete();
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InjectSingleInstanceAttribute : Attribute
    {
        public bool Shared { get; set; }

        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InjectMultipleInstancesAttribute : Attribute
    {
        public bool Optional { get; set; }
    }

    [AttributeUsage(AttributeTargets.Property)]
    public class InjectFrameFormAttribute : Attribute
    {
    }

    public interface ISharedSingleInstanceProvider<T>
    {
        T Value { get; }
    }

    public interface ISingleInstanceProvider<T>
    {
        Guid TypeGuid { get; }

        T Create();
    }

    public interface IMultipleInstancesProvider<T>
    {
        T CreateFirst();
    }

    public interface IWinFormWrapperProxy
    {
        IWinFormWrapper FrameForm { get; }
    }

    /// <summary>
    /// Registrations of the stand-in host: a contract type (optionally for one property name, where
    /// the plug-in asks for one contract under several names) maps to a factory.
    /// </summary>
    public sealed class ComponentModel
    {
        private class Registration
        {
            public Func<object> Factory;
            public Type ImplementationType;
            public bool IsShared;
            public object SharedValue;
        }

        private readonly Dictionary<string, List<Registration>> _registrations = new Dictionary<string, List<Registration>>();

        public static ComponentModel Singleton { get; } = new ComponentModel();

        public IWinFormWrapper FrameForm { get; set; }

        /// <summary>One instance for everybody (the host's shared services).</summary>
        public void RegisterShared<T>(T instance, string propertyName = null)
        {
            Add(typeof(T), propertyName, new Registration { IsShared = true, SharedValue = instance, ImplementationType = instance?.GetType() });
        }

        /// <summary>A class of which every Create gives a new instance.</summary>
        public void Register<T>(Func<T> factory, string propertyName = null)
        {
            Add(typeof(T), propertyName, new Registration { Factory = () => factory(), ImplementationType = typeof(T) });
        }

        /// <summary>A class by type: every Create gives a new instance of it.</summary>
        public void Register(Type contract, Type implementation, string propertyName = null)
        {
            Add(contract, propertyName, new Registration { Factory = () => Activator.CreateInstance(implementation, true), ImplementationType = implementation });
        }

        private void Add(Type contract, string propertyName, Registration registration)
        {
            string key = Key(contract, propertyName);
            if (!_registrations.TryGetValue(key, out List<Registration> list))
                _registrations[key] = list = new List<Registration>();
            list.Add(registration);
        }

        private static string Key(Type contract, string propertyName)
        {
            return contract.FullName + (propertyName == null ? "" : "#" + propertyName);
        }

        private List<Registration> Find(Type contract, string propertyName)
        {
            if (_registrations.TryGetValue(Key(contract, propertyName), out List<Registration> list))
                return list;
            if (_registrations.TryGetValue(Key(contract, null), out list))
                return list;
            return new List<Registration>();
        }

        /// <summary>
        /// Gives an instance of the contract: the shared value, or a new instance.
        /// </summary>
        public T Create<T>(string propertyName = null)
        {
            List<Registration> list = Find(typeof(T), propertyName);
            return list.Count == 0 ? default(T) : (T)Produce(list[0]);
        }

        /// <summary>An instance of every registration of the contract (e.g. all editor view factories).</summary>
        public List<T> CreateAll<T>()
        {
            return Find(typeof(T), null).Select(r => (T)Produce(r)).ToList();
        }

        private static object Produce(Registration registration)
        {
            return registration.IsShared ? registration.SharedValue : registration.Factory();
        }

        /// <summary>
        /// Fills every attributed property of <paramref name="target"/> and tells it when done.
        /// </summary>
        public void InjectDependencies(object target, Type type)
        {
            foreach (PropertyInfo property in type.GetProperties(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
            {
                object provider = null;
                if (property.GetCustomAttribute<InjectFrameFormAttribute>() != null)
                {
                    provider = new FrameFormProxy(this);
                }
                else if (property.GetCustomAttribute<InjectSingleInstanceAttribute>() is InjectSingleInstanceAttribute single)
                {
                    Type contract = property.PropertyType.GetGenericArguments()[0];
                    List<Registration> list = Find(contract, property.Name);
                    if (list.Count == 0 && !single.Optional)
                        throw new InvalidOperationException("No registration for " + contract.FullName + " (" + property.Name + ")");
                    Type providerType = (single.Shared ? typeof(SharedProvider<>) : typeof(SingleProvider<>)).MakeGenericType(contract);
                    provider = Activator.CreateInstance(providerType, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { list.FirstOrDefault() }, null);
                }
                else if (property.GetCustomAttribute<InjectMultipleInstancesAttribute>() is InjectMultipleInstancesAttribute multiple)
                {
                    Type contract = property.PropertyType.GetGenericArguments()[0];
                    List<Registration> list = Find(contract, property.Name);
                    if (list.Count == 0 && !multiple.Optional)
                        throw new InvalidOperationException("No registration for " + contract.FullName);
                    provider = Activator.CreateInstance(typeof(MultipleProvider<>).MakeGenericType(contract), BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public, null, new object[] { list }, null);
                }
                if (provider != null)
                    property.SetValue(target, provider);
            }
            (target as IDependencyInjectable)?.InjectionComplete();
        }

        private class FrameFormProxy : IWinFormWrapperProxy
        {
            private readonly ComponentModel _model;

            public FrameFormProxy(ComponentModel model)
            {
                _model = model;
            }

            public IWinFormWrapper FrameForm => _model.FrameForm;
        }

        private class SharedProvider<T> : ISharedSingleInstanceProvider<T>
        {
            private readonly Registration _registration;

            public SharedProvider(Registration registration)
            {
                _registration = registration;
            }

            public T Value
            {
                get
                {
                    if (_registration == null)
                        return default(T);
                    if (!_registration.IsShared)
                    {
                        _registration.SharedValue = _registration.Factory();
                        _registration.IsShared = true;
                    }
                    return (T)_registration.SharedValue;
                }
            }
        }

        private class SingleProvider<T> : ISingleInstanceProvider<T>
        {
            private readonly Registration _registration;

            public SingleProvider(Registration registration)
            {
                _registration = registration;
            }

            public Guid TypeGuid
            {
                get
                {
                    Type type = _registration?.ImplementationType;
                    object attribute = type?.GetCustomAttributes(typeof(Components.TypeGuidAttribute), false).FirstOrDefault();
                    return attribute != null ? ((Components.TypeGuidAttribute)attribute).Guid : Guid.Empty;
                }
            }

            public T Create()
            {
                return _registration == null ? default(T) : (T)Produce(_registration);
            }
        }

        private class MultipleProvider<T> : IMultipleInstancesProvider<T>
        {
            private readonly List<Registration> _registrations;

            public MultipleProvider(List<Registration> registrations)
            {
                _registrations = registrations;
            }

            public T CreateFirst()
            {
                return _registrations.Count == 0 ? default(T) : (T)Produce(_registrations[0]);
            }
        }
    }
}
