// Stand-in for MvvmCross.Binding.Bindings.Target.Construction: custom target bindings looked up by (target type or base type, name).
using System;
using System.Collections.Generic;
using System.Reflection;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding.Bindings.Target.Construction
{
    public partial interface IMvxPluginTargetBindingFactory
    {
        /// <summary>
        /// Here a factory names exactly one type and one name. The MvvmCross interface instead
        /// lists SupportedTypes as type-and-name pairs, and its CreateBinding also takes the target
        /// name.
        /// </summary>
        Type TargetType { get; }
        string TargetName { get; }
        IMvxTargetBinding CreateBinding(object target);
    }

    public partial interface IMvxTargetBindingFactoryRegistry
    {
        void RegisterFactory(IMvxPluginTargetBindingFactory factory);
        bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding);
    }

    public partial class MvxCustomBindingFactory<TTarget> : IMvxPluginTargetBindingFactory where TTarget : class
    {
        private readonly Func<TTarget, IMvxTargetBinding> _create;

        public MvxCustomBindingFactory(string targetName, Func<TTarget, IMvxTargetBinding> targetBindingCreator)
        {
            TargetName = targetName;
            _create = targetBindingCreator;
        }

        public Type TargetType => typeof(TTarget);
        public string TargetName { get; private set; }

        public IMvxTargetBinding CreateBinding(object target) => target is TTarget typed ? _create(typed) : null;
    }

    public static partial class MvxTargetBindingFactoryRegistryExtensions
    {
        public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator)
            where TView : class
            => registry.RegisterFactory(new MvxCustomBindingFactory<TView>(customName, creator));
    }

    /// <summary>
    /// Looks for a factory registered for the target's type, then each base type and interface, under the name
    /// (a later registration replaces an earlier one). Without one: a public property of that name, else an event
    /// of that name bound to a command.
    /// </summary>
    public partial class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
    {
        private readonly Dictionary<(Type, string), IMvxPluginTargetBindingFactory> _factories = new Dictionary<(Type, string), IMvxPluginTargetBindingFactory>();

        public void RegisterFactory(IMvxPluginTargetBindingFactory factory) => _factories[(factory.TargetType, factory.TargetName)] = factory;

        public bool TryCreateBinding(object target, string targetName, out IMvxTargetBinding binding)
        {
            binding = null;
            if (target == null || string.IsNullOrEmpty(targetName)) return false;
            var type = target.GetType();
            for (var current = type; current != null && binding == null; current = current.BaseType)
                if (_factories.TryGetValue((current, targetName), out var factory)) binding = factory.CreateBinding(target);
            foreach (var face in type.GetInterfaces())
                if (binding == null && _factories.TryGetValue((face, targetName), out var factory)) binding = factory.CreateBinding(target);
            if (binding != null) return true;

            var property = type.FindProperty(targetName);
            if (property != null && property.CanWrite && property.GetIndexParameters().Length == 0)
                binding = new MvxPropertyInfoTargetBinding(target, property);
            else if (type.GetEvent(targetName, BindingFlags.Public | BindingFlags.Instance) != null)
                binding = new MvxEventCommandTargetBinding(target, targetName);
            return binding != null;
        }
    }
}
