// Stand-in for MvvmCross.Views: IMvxView and the view -> view model type lookup (generic argument, ViewModel property, name).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using MvvmCross.ViewModels;

namespace MvvmCross.Views
{
    public partial interface IMvxView
    {
        object DataContext { get; set; }
        IMvxViewModel ViewModel { get; set; }
    }

    /// <summary>
    /// Finds the view model type of a view type: the generic argument of its Mvx base (MvxActivity&lt;T&gt;),
    /// a concrete ViewModel property declared on it, or its name (strip View/Activity/Fragment, add "ViewModel").
    /// </summary>
    public partial class MvxViewModelTypeFinder
    {
        private readonly Dictionary<string, Type> _byName = new Dictionary<string, Type>();

        /// <summary>The view model types of these assemblies (the Core's first) are the candidates of the name rule.</summary>
        public MvxViewModelTypeFinder(IEnumerable<Assembly> viewModelAssemblies)
        {
            foreach (var assembly in viewModelAssemblies.Distinct())
                foreach (var type in SafeTypes(assembly))
                    if (!type.IsAbstract && typeof(IMvxViewModel).IsAssignableFrom(type) && !_byName.ContainsKey(type.Name))
                        _byName[type.Name] = type;
        }

        public static IEnumerable<Type> SafeTypes(Assembly assembly)
        {
            try { return assembly.GetTypes(); }
            catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); }
        }

        public Type FindTypeOrNull(Type viewType)
        {
            for (var type = viewType; type != null && type != typeof(object); type = type.BaseType)
            {
                if (!type.IsGenericType) continue;
                var argument = type.GetGenericArguments().FirstOrDefault(a => typeof(IMvxViewModel).IsAssignableFrom(a) && !a.IsInterface && !a.IsGenericParameter);
                if (argument != null) return argument;
            }

            var property = viewType.GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
                .FirstOrDefault(p => p.Name == "ViewModel" && typeof(IMvxViewModel).IsAssignableFrom(p.PropertyType) && !p.PropertyType.IsInterface);
            if (property != null) return property.PropertyType;

            var name = viewType.Name;
            foreach (var suffix in new[] { "View", "Activity", "Fragment" })
            {
                if (name.EndsWith(suffix, StringComparison.Ordinal) && name.Length > suffix.Length)
                {
                    name = name.Substring(0, name.Length - suffix.Length);
                    break;
                }
            }
            return _byName.TryGetValue(name + "ViewModel", out var found) ? found : null;
        }
    }
}
