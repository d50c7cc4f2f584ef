// Stand-in for MvvmCross's IoC container (Mvx.IoCProvider): singletons, lazy singletons, types and constructor injection.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using MvvmCross.IoC;

namespace MvvmCross
{
    public static partial class Mvx
    {
        public static IMvxIoCProvider IoCProvider { get; set; }
    }
}

namespace MvvmCross.IoC
{
    public partial interface IMvxIoCProvider
    {
        bool CanResolve<T>() where T : class;
        T Resolve<T>() where T : class;
        object Resolve(Type type);
        void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class;
        void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class;
        void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom;
        void RegisterType(Type from, Type to);
        void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface;
        T IoCConstruct<T>() where T : class;
        object IoCConstruct(Type type);
    }

    /// <summary>
    /// One container for the whole app: each registration is a factory; singleton factories keep their first result.
    /// An open generic registration (ILogger&lt;&gt; to Logger&lt;&gt;) is closed on demand.
    /// </summary>
    public partial class MvxIoCContainer : IMvxIoCProvider
    {
        private readonly Dictionary<Type, Func<object>> _factories = new Dictionary<Type, Func<object>>();

        private void Add(Type type, Func<object> factory)
        {
            lock (_factories) _factories[type] = factory;
        }

        private static Func<object> Lazy(Func<object> create)
        {
            var lazy = new Lazy<object>(create, LazyThreadSafetyMode.PublicationOnly);
            return () => lazy.Value;
        }

        public void RegisterSingleton<TInterface>(TInterface theObject) where TInterface : class => Add(typeof(TInterface), () => theObject);
        public void RegisterSingleton<TInterface>(Func<TInterface> theConstructor) where TInterface : class => Add(typeof(TInterface), Lazy(theConstructor));
        public void RegisterType<TFrom, TTo>() where TFrom : class where TTo : class, TFrom => RegisterType(typeof(TFrom), typeof(TTo));
        public void RegisterType(Type from, Type to) => Add(from, from.IsGenericTypeDefinition ? () => to : () => IoCConstruct(to));

        public void LazyConstructAndRegisterSingleton<TInterface, TType>() where TInterface : class where TType : class, TInterface
            => Add(typeof(TInterface), Lazy(() => IoCConstruct(typeof(TType))));

        private Func<object> FindFactory(Type type)
        {
            lock (_factories)
            {
                if (_factories.TryGetValue(type, out var factory)) return factory;
                if (!type.IsGenericType || !_factories.TryGetValue(type.GetGenericTypeDefinition(), out var open)) return null;
                var closed = ((Type)open()).MakeGenericType(type.GetGenericArguments());
                return () => IoCConstruct(closed);
            }
        }

        public bool CanResolve<T>() where T : class => FindFactory(typeof(T)) != null;
        public T Resolve<T>() where T : class => (T)Resolve(typeof(T));
        public object Resolve(Type type) => (FindFactory(type) ?? throw new MvxIoCResolveException("Failed to resolve type " + type.FullName))();
        public T IoCConstruct<T>() where T : class => (T)IoCConstruct(typeof(T));

        /// <summary>Uses the public constructor with the most parameters that can all be resolved (or have defaults).</summary>
        public object IoCConstruct(Type type)
        {
            foreach (var ctor in type.GetConstructors().OrderByDescending(c => c.GetParameters().Length))
            {
                var parameters = ctor.GetParameters();
                var factories = parameters.Select(p => FindFactory(p.ParameterType)).ToArray();
                if (parameters.Where((p, i) => factories[i] == null && !p.HasDefaultValue).Any()) continue;
                var args = parameters.Select((p, i) => factories[i] != null ? factories[i]() : p.DefaultValue).ToArray();
                try { return ctor.Invoke(args); }
                catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            }
            throw new MvxIoCResolveException("Failed to construct " + type.FullName + ": no constructor whose parameters can all be resolved");
        }
    }

    public partial class MvxIoCResolveException : Exception
    {
        public MvxIoCResolveException(string message) : base(message) { }
    }
}
