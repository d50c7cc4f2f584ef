// Stand-in for MvvmCross.Binding's target side: MvxBindingMode, IMvxTargetBinding and its base classes, and the reflection-based defaults.
using System;
using System.Globalization;
using System.Reflection;
using System.Windows.Input;
using MvvmCross.Binding.Extensions;

namespace MvvmCross.Binding
{
    public enum MvxBindingMode
    {
        Default,
        TwoWay,
        OneWay,
        OneTime,
        OneWayToSource
    }
}

namespace MvvmCross.Binding.Bindings.Target
{
    public partial class MvxTargetChangedEventArgs : EventArgs
    {
        public MvxTargetChangedEventArgs(object value) { Value = value; }
        public object Value { get; private set; }
    }

    public partial interface IMvxTargetBinding : IDisposable
    {
        Type TargetValueType { get; }
        MvxBindingMode DefaultMode { get; }
        void SetValue(object value);
        void SubscribeToEvents();
        event EventHandler<MvxTargetChangedEventArgs> ValueChanged;
    }

    public abstract partial class MvxTargetBinding : IMvxTargetBinding
    {
        protected MvxTargetBinding(object target) { Target = target; }

        protected object Target { get; private set; }

        public abstract Type TargetValueType { get; }
        public virtual MvxBindingMode DefaultMode => MvxBindingMode.OneWay;
        public abstract void SetValue(object value);
        public virtual void SubscribeToEvents() { }

        public event EventHandler<MvxTargetChangedEventArgs> ValueChanged;

        protected virtual void FireValueChanged(object newValue) => ValueChanged?.Invoke(this, new MvxTargetChangedEventArgs(newValue));

        /// <summary>
        /// This Dispose has an empty virtual body that subclasses override directly. MvvmCross's
        /// MvxTargetBinding instead sends Dispose() through a protected virtual Dispose(bool
        /// isDisposing), and that is the method target bindings override there.
        /// </summary>
        public virtual void Dispose() { }

        /// <summary>Subscribes an action to any event whose handler is (object sender, SomeEventArgs e).</summary>
        protected static Delegate Subscribe(object target, EventInfo eventInfo, Action action)
        {
            var handler = Delegate.CreateDelegate(eventInfo.EventHandlerType, new Sink(action), typeof(Sink).GetMethod(nameof(Sink.Invoke)));
            eventInfo.AddEventHandler(target, handler);
            return handler;
        }

        private sealed class Sink
        {
            private readonly Action _action;
            public Sink(Action action) { _action = action; }
            public void Invoke(object sender, object args) => _action();
        }
    }

    /// <summary>
    /// Converts the value to TargetValueType and calls SetValueImpl; changes the target reports while it is
    /// being updated from the source are not sent back.
    /// </summary>
    public abstract partial class MvxConvertingTargetBinding : MvxTargetBinding
    {
        private bool _isUpdatingTarget;

        protected MvxConvertingTargetBinding(object target) : base(target) { }

        public override void SetValue(object value)
        {
            var target = Target;
            if (target == null) return;
            var safeValue = TargetValueType.MakeSafeValue(value);
            if (ShouldSkipSetValueForViewSpecificReasons(target, safeValue)) return;
            _isUpdatingTarget = true;
            try { SetValueImpl(target, safeValue); }
            finally { _isUpdatingTarget = false; }
        }

        protected virtual bool ShouldSkipSetValueForViewSpecificReasons(object target, object value) => false;

        protected abstract void SetValueImpl(object target, object value);

        protected override void FireValueChanged(object newValue)
        {
            if (!_isUpdatingTarget) base.FireValueChanged(newValue);
        }
    }

    /// <summary>
    /// A public property of the target found by name. Two-way when the target has a change event for it:
    /// NameChanged, NameChange or AfterNameChanged (Text/TextChanged, Checked/CheckedChange, Progress/ProgressChanged).
    /// </summary>
    public partial class MvxPropertyInfoTargetBinding : MvxConvertingTargetBinding
    {
        private readonly PropertyInfo _property;
        private EventInfo _changeEvent;
        private Delegate _handler;

        public MvxPropertyInfoTargetBinding(object target, PropertyInfo property) : base(target)
        {
            _property = property;
            foreach (var name in new[] { property.Name + "Changed", property.Name + "Change", "After" + property.Name + "Changed" })
            {
                _changeEvent = target.GetType().GetEvent(name, BindingFlags.Public | BindingFlags.Instance);
                if (_changeEvent != null) break;
            }
        }

        public override Type TargetValueType => _property.PropertyType;
        /// <summary>
        /// In MvvmCross this class reports OneWay whatever events the target has. This stub reports
        /// TwoWay whenever the constructor found one of the three change events, and
        /// SubscribeToEvents then sends that event's changes back.
        /// </summary>
        public override MvxBindingMode DefaultMode => _changeEvent != null ? MvxBindingMode.TwoWay : MvxBindingMode.OneWay;

        protected override bool ShouldSkipSetValueForViewSpecificReasons(object target, object value)
            => _property.CanRead && Equals(_property.GetValue(target), value);

        protected override void SetValueImpl(object target, object value) => _property.SetValue(target, value);

        public override void SubscribeToEvents()
        {
            if (_changeEvent == null || _handler != null) return;
            _handler = Subscribe(Target, _changeEvent, () => FireValueChanged(_property.GetValue(Target)));
        }

        public override void Dispose()
        {
            if (_handler != null) _changeEvent.RemoveEventHandler(Target, _handler);
            _handler = null;
        }
    }

    /// <summary>An event of the target (Click, LongClick, ...) bound to an ICommand; optionally reports CanExecute (e.g. to Enabled).</summary>
    public partial class MvxEventCommandTargetBinding : MvxTargetBinding
    {
        private readonly EventInfo _event;
        private readonly Action<bool> _canExecuteChanged;
        private readonly Delegate _handler;
        private ICommand _command;

        public MvxEventCommandTargetBinding(object target, string eventName, Action<bool> canExecuteChanged = null) : base(target)
        {
            _event = target.GetType().GetEvent(eventName, BindingFlags.Public | BindingFlags.Instance);
            _canExecuteChanged = canExecuteChanged;
            _handler = Subscribe(target, _event, Execute);
        }

        public override Type TargetValueType => typeof(ICommand);

        private void Execute()
        {
            if (_command != null && _command.CanExecute(null)) _command.Execute(null);
        }

        public override void SetValue(object value)
        {
            if (_command != null) _command.CanExecuteChanged -= OnCanExecuteChanged;
            _command = value as ICommand;
            if (_command != null) _command.CanExecuteChanged += OnCanExecuteChanged;
            OnCanExecuteChanged(null, EventArgs.Empty);
        }

        private void OnCanExecuteChanged(object sender, EventArgs e) => _canExecuteChanged?.Invoke(_command == null || _command.CanExecute(null));

        public override void Dispose()
        {
            _event.RemoveEventHandler(Target, _handler);
            if (_command != null) _command.CanExecuteChanged -= OnCanExecuteChanged;
        }
    }

}

namespace MvvmCross.Binding.Extensions
{
    public static partial class MvxValueTypeExtensions
    {
        /// <summary>The public instance property of that name declared nearest to the type (a `new` property hides its base's).</summary>
        public static PropertyInfo FindProperty(this Type type, string name)
        {
            for (var current = type; current != null; current = current.BaseType)
            {
                var property = current.GetProperty(name, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly);
                if (property != null) return property;
            }
            foreach (var face in type.GetInterfaces())
            {
                var property = face.GetProperty(name);
                if (property != null) return property;
            }
            return null;
        }

        /// <summary>Turns a source value into a value assignable to the type: null to default, ToString for strings, enum and number conversions.</summary>
        public static object MakeSafeValue(this Type type, object value)
        {
            if (type == null || type == typeof(object)) return value;
            if (value == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
            if (type.IsInstanceOfType(value)) return value;
            if (type == typeof(string)) return Convert.ToString(value, CultureInfo.CurrentCulture);
            var underlying = Nullable.GetUnderlyingType(type) ?? type;
            try
            {
                if (underlying.IsEnum)
                    return value is string text ? Enum.Parse(underlying, text, true) : Enum.ToObject(underlying, value);
                if (underlying == typeof(bool) && value is string s) return bool.Parse(s);
                if (value is IConvertible) return Convert.ChangeType(value, underlying, CultureInfo.CurrentCulture);
            }
            catch (Exception e) when (e is FormatException || e is InvalidCastException || e is ArgumentException || e is OverflowException)
            {
            }
            return type.IsValueType ? Activator.CreateInstance(type) : null;
        }
    }
}
