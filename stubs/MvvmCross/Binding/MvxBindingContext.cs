// Stand-in for MvvmCross.Binding.BindingContext: the binding context (DataContext + live bindings per target) and fluent binding sets.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using MvvmCross.Binding.Bindings;

namespace MvvmCross.Binding.BindingContext
{
    public partial interface IMvxBindingContext
    {
        object DataContext { get; set; }
        void RegisterBinding(object target, IMvxUpdateableBinding binding);
        void ClearBindings(object target);
        void ClearAllBindings();
    }

    public partial interface IMvxBindingContextOwner
    {
        IMvxBindingContext BindingContext { get; set; }
    }

    /// <summary>Setting DataContext re-points every binding; bindings are kept per target so they can be cleared.</summary>
    public partial class MvxBindingContext : IMvxBindingContext
    {
        private readonly List<KeyValuePair<object, IMvxUpdateableBinding>> _bindings = new List<KeyValuePair<object, IMvxUpdateableBinding>>();
        private object _dataContext;

        public MvxBindingContext(object dataContext = null)
        {
            _dataContext = dataContext;
        }

        public object DataContext
        {
            get => _dataContext;
            set
            {
                _dataContext = value;
                foreach (var pair in _bindings.ToList()) pair.Value.DataContext = value;
            }
        }

        public void RegisterBinding(object target, IMvxUpdateableBinding binding)
        {
            _bindings.Add(new KeyValuePair<object, IMvxUpdateableBinding>(target, binding));
            binding.DataContext = _dataContext;
        }

        public void ClearBindings(object target)
        {
            foreach (var pair in _bindings.Where(p => ReferenceEquals(p.Key, target)).ToList())
            {
                pair.Value.Dispose();
                _bindings.Remove(pair);
            }
        }

        public void ClearAllBindings()
        {
            foreach (var pair in _bindings) pair.Value.Dispose();
            _bindings.Clear();
        }
    }

    public static partial class MvxBindingContextOwnerExtensions
    {
        public static MvxFluentBindingDescriptionSet<TTarget, TSource> CreateBindingSet<TTarget, TSource>(this TTarget target)
            where TTarget : class, IMvxBindingContextOwner
            => new MvxFluentBindingDescriptionSet<TTarget, TSource>(target);

        public static void ClearBindings(this IMvxBindingContextOwner owner, object target) => owner.BindingContext?.ClearBindings(target);

        /// <summary>Binds a target to the context's DataContext with MvxBind text, e.g. "Text Name; Visible IsShown".</summary>
        public static void AddBindings(this IMvxBindingContext context, object target, string bindingText)
        {
            foreach (var description in MvxBindingDescriptionParser.Parse(bindingText))
                context.RegisterBinding(target, new MvxFullBinding(target, description));
        }
    }

    public partial class MvxFluentBindingDescriptionSet<TOwningTarget, TSource> : MvvmCross.Base.IMvxApplicable where TOwningTarget : class, IMvxBindingContextOwner
    {
        private readonly TOwningTarget _owner;
        private readonly List<Action> _applies = new List<Action>();

        public MvxFluentBindingDescriptionSet(TOwningTarget owner)
        {
            _owner = owner;
        }

        public MvxFluentBindingDescription<TChildTarget, TSource> Bind<TChildTarget>(TChildTarget childTarget) where TChildTarget : class
        {
            var description = new MvxFluentBindingDescription<TChildTarget, TSource>(childTarget);
            _applies.Add(() => _owner.BindingContext.RegisterBinding(childTarget, new MvxFullBinding(childTarget, description.Description)));
            return description;
        }

        /// <summary>Creates the bindings: each pushes the current value at once, then follows the source.</summary>
        public void Apply()
        {
            foreach (var apply in _applies) apply();
            _applies.Clear();
        }
    }

    public partial class MvxFluentBindingDescription<TTarget, TSource> where TTarget : class
    {
        public MvxFluentBindingDescription(TTarget target)
        {
            Target = target;
        }

        public TTarget Target { get; private set; }
        public MvxBindingDescription Description { get; } = new MvxBindingDescription();

        public MvxFluentBindingDescription<TTarget, TSource> For(Expression<Func<TTarget, object>> targetProperty)
        {
            Description.TargetName = PathOf(targetProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> To(Expression<Func<TSource, object>> sourceProperty)
        {
            Description.SourcePath = PathOf(sourceProperty);
            return this;
        }

        public MvxFluentBindingDescription<TTarget, TSource> OneWay() => Mode(MvxBindingMode.OneWay);
        public MvxFluentBindingDescription<TTarget, TSource> TwoWay() => Mode(MvxBindingMode.TwoWay);

        private MvxFluentBindingDescription<TTarget, TSource> Mode(MvxBindingMode mode)
        {
            Description.Mode = mode;
            return this;
        }

        /// <summary>x => x.A.B gives "A.B"; x => x gives "".</summary>
        private static string PathOf(LambdaExpression expression)
        {
            var names = new List<string>();
            var node = expression.Body;
            while (node is UnaryExpression unary) node = unary.Operand;
            // Only plain member accesses are read, so an indexer or method call ends the walk and
            // the path before it is dropped, unlike MvvmCross, whose paths accept indexers such as
            // Items[0].
            while (node is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                node = member.Expression;
            }
            return string.Join(".", names);
        }
    }
}
