// Stands in for Xamarinos.DependencyService. A small replacement written from the app's callers:
// GetAll<T> over the types registered with [assembly: Xamarinos.Dependency(typeof(X))].

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Xamarinos
{
    /// <summary>
    /// Whether <see cref="DependencyService.GetAll{T}"/> returns shared or fresh instances.
    /// </summary>
    public enum DependencyFetchTarget
    {
        GlobalInstance,
        NewInstance
    }

    /// <summary>
    /// Registers an implementation type for <see cref="DependencyService"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public class DependencyAttribute : Attribute
    {
        public DependencyAttribute(Type implementorType)
        {
            Implementor = implementorType;
        }

        public Type Implementor { get; }
    }

    /// <summary>
    /// Finds every registered implementation of a type in the loaded assemblies.
    /// </summary>
    public static class DependencyService
    {
        private static readonly object instancesLock = new object();

        private static readonly Dictionary<Type, object> globalInstances = new Dictionary<Type, object>();

        public static T[] GetAll<T>(DependencyFetchTarget fetchTarget) where T : class
        {
            var result = new List<T>();
            foreach (Type implementor in FindImplementors(typeof(T)))
            {
                object instance = fetchTarget == DependencyFetchTarget.GlobalInstance
                    ? GetGlobalInstance(implementor)
                    : Activator.CreateInstance(implementor);
                result.Add((T)instance);
            }

            return result.ToArray();
        }

        private static object GetGlobalInstance(Type implementor)
        {
            lock (instancesLock)
            {
                object instance;
                if (!globalInstances.TryGetValue(implementor, out instance))
                {
                    instance = Activator.CreateInstance(implementor);
                    globalInstances[implementor] = instance;
                }

                return instance;
            }
        }

        private static List<Type> FindImplementors(Type contract)
        {
            var implementors = new List<Type>();
            IEnumerable<Assembly> assemblies = AppDomain.CurrentDomain.GetAssemblies()
                .OrderBy(assembly => assembly.FullName, StringComparer.Ordinal);
            foreach (Assembly assembly in assemblies)
            {
                object[] attributes;
                try
                {
                    attributes = assembly.GetCustomAttributes(typeof(DependencyAttribute), false);
                }
                catch (Exception)
                {
                    continue;
                }

                foreach (DependencyAttribute attribute in attributes)
                {
                    Type implementor = attribute.Implementor;
                    if (implementor != null
                        && contract.IsAssignableFrom(implementor)
                        && !implementors.Contains(implementor))
                    {
                        implementors.Add(implementor);
                    }
                }
            }

            return implementors;
        }
    }
}
