// Stand-in for MvvmCross.Binding's source side and binding engine: dotted source paths, converters, modes, the swiss-syntax parser.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using MvvmCross.Base;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Binding.Extensions;
using MvvmCross.Converters;
using MvvmCross.Logging;

namespace MvvmCross.Binding.Bindings
{
    public partial class MvxBindingDescription
    {
        public string TargetName { get; set; }
        public string SourcePath { get; set; }
        public string ConverterName { get; set; }
        public object ConverterParameter { get; set; }
        public MvxBindingMode Mode { get; set; }

        public override string ToString() => TargetName + " " + SourcePath;
    }

    public partial interface IMvxUpdateableBinding : IDisposable
    {
        object DataContext { get; set; }
    }

    /// <summary>
    /// Follows a dotted property path (A.B.C) from a root object, listening to INotifyPropertyChanged at every
    /// level, and raises Changed when a part changes. An empty path or "." is the root itself.
    /// </summary>
    public partial class MvxSourcePath : IDisposable
    {
        private readonly object _root;
        private readonly string[] _parts;
        private readonly List<(INotifyPropertyChanged Source, string Part)> _listened = new List<(INotifyPropertyChanged, string)>();

        public MvxSourcePath(object root, string path)
        {
            _root = root;
            path = path?.Trim() ?? "";
            _parts = path == "" || path == "." ? new string[0] : path.Split('.').Select(p => p.Trim()).ToArray();
            Listen();
        }

        public event EventHandler Changed;

        /// <summary>The declared type of the last property; null while the path does not resolve.</summary>
        public Type ValueType => Walk(out _, out _, out var property) ? property?.PropertyType : null;

        public bool TryGetValue(out object value) => Walk(out value, out _, out _);

        public void SetValue(object value)
        {
            if (Walk(out _, out var owner, out var property) && property?.GetSetMethod() != null)
                property.SetValue(owner, property.PropertyType.MakeSafeValue(value));
        }

        /// <summary>Resolves the path; listen = true also subscribes to each notifying object on the way.</summary>
        private bool Walk(out object value, out object owner, out PropertyInfo property, bool listen = false)
        {
            value = _root;
            owner = null;
            property = null;
            foreach (var part in _parts)
            {
                if (value == null) return false;
                if (listen && value is INotifyPropertyChanged notifying)
                {
                    notifying.PropertyChanged += OnPropertyChanged;
                    _listened.Add((notifying, part));
                }
                owner = value;
                property = value.GetType().FindProperty(part);
                // A part is only ever a plain property name, so indexed parts such as Items[0],
                // which MvvmCross paths accept, never resolve here and the binding gets no value.
                if (property == null || property.GetIndexParameters().Length > 0) return false;
                value = property.GetValue(value);
            }
            return true;
        }

        private void Listen()
        {
            Dispose();
            Walk(out _, out _, out _, true);
        }

        private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!_listened.Any(l => ReferenceEquals(l.Source, sender) && (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == l.Part))) return;
            Listen();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            foreach (var listened in _listened) listened.Source.PropertyChanged -= OnPropertyChanged;
            _listened.Clear();
        }
    }

    /// <summary>
    /// One binding between a target (made by the target binding registry) and a source path of the DataContext:
    /// source changes reach the target on the UI thread; in TwoWay mode target changes go back through ConvertBack.
    /// </summary>
    public partial class MvxFullBinding : IMvxUpdateableBinding
    {
        private readonly MvxBindingDescription _description;
        private readonly IMvxTargetBinding _targetBinding;
        private readonly IMvxValueConverter _converter;
        private readonly MvxBindingMode _mode;
        private MvxSourcePath _source;

        public MvxFullBinding(object target, MvxBindingDescription description)
        {
            _description = description;
            if (!Mvx.IoCProvider.Resolve<IMvxTargetBindingFactoryRegistry>().TryCreateBinding(target, description.TargetName, out _targetBinding))
            {
                MvxLogHost.Warn("No target binding '" + description.TargetName + "' on " + target?.GetType().Name);
                return;
            }
            if (description.ConverterName != null)
            {
                _converter = Mvx.IoCProvider.Resolve<IMvxValueConverterLookup>().Find(description.ConverterName);
                if (_converter == null) MvxLogHost.Warn("Converter not found: " + description.ConverterName);
            }
            _mode = description.Mode == MvxBindingMode.Default ? _targetBinding.DefaultMode : description.Mode;
            if (_mode == MvxBindingMode.TwoWay || _mode == MvxBindingMode.OneWayToSource)
            {
                _targetBinding.SubscribeToEvents();
                _targetBinding.ValueChanged += OnTargetValueChanged;
            }
        }

        public object DataContext
        {
            // Reading always gives null in this stub, whatever was set; MvvmCross's binding
            // returns the data context it was given.
            get => null;
            set
            {
                if (_targetBinding == null) return;
                _source?.Dispose();
                var source = _source = new MvxSourcePath(value, _description.SourcePath);
                if (_mode == MvxBindingMode.OneWay || _mode == MvxBindingMode.TwoWay) source.Changed += (s, e) => UpdateTarget(source);
                if (_mode != MvxBindingMode.OneWayToSource) UpdateTarget(source);
            }
        }

        private void UpdateTarget(MvxSourcePath source) => MvxMainThreadAsyncDispatcher.Run(() =>
        {
            if (source != _source || !source.TryGetValue(out var value)) return;
            try
            {
                if (_converter != null) value = _converter.Convert(value, _targetBinding.TargetValueType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                _targetBinding.SetValue(value);
            }
            catch (Exception e)
            {
                MvxLogHost.Error("Binding '" + _description + "' could not set the target", e);
            }
        });

        private void OnTargetValueChanged(object sender, MvxTargetChangedEventArgs e)
        {
            try
            {
                var value = e.Value;
                if (_converter != null) value = _converter.ConvertBack(value, _source?.ValueType, _description.ConverterParameter, CultureInfo.CurrentUICulture);
                _source?.SetValue(value);
            }
            catch (Exception ex)
            {
                MvxLogHost.Warn("Binding '" + _description + "' could not update the source: " + ex.Message);
            }
        }

        public void Dispose()
        {
            _source?.Dispose();
            _source = null;
            _targetBinding?.Dispose();
        }
    }

    /// <summary>
    /// Parses MvxBind text: "Target Path[, Converter=Name][, ConverterParameter=X][, Mode=TwoWay]", several
    /// separated by ';'. Quoted values are strings; true/false bools; whole numbers longs.
    /// </summary>
    public static partial class MvxBindingDescriptionParser
    {
        public static IEnumerable<MvxBindingDescription> Parse(string text)
        {
            foreach (var item in Split(text ?? "", ';').Select(i => i.Trim()).Where(i => i.Length > 0))
            {
                var space = item.IndexOfAny(new[] { ' ', '\t', '\r', '\n' });
                var description = new MvxBindingDescription { TargetName = space < 0 ? item : item.Substring(0, space) };
                var parts = Split(space < 0 ? "" : item.Substring(space + 1), ',').Select(p => p.Trim()).ToList();
                for (int i = 0; i < parts.Count; i++)
                {
                    var equals = parts[i].IndexOf('=');
                    if (equals < 0 && i == 0) description.SourcePath = parts[i];
                    else if (equals > 0) Read(description, parts[i].Substring(0, equals).Trim(), parts[i].Substring(equals + 1).Trim());
                }
                yield return description;
            }
        }

        private static void Read(MvxBindingDescription description, string key, string value)
        {
            switch (key)
            {
                case "Path": description.SourcePath = value; break;
                case "Converter": description.ConverterName = value; break;
                case "ConverterParameter": description.ConverterParameter = Value(value); break;
                case "Mode": description.Mode = Enum.Parse<MvxBindingMode>(value, true); break;
                // Options such as FallbackValue or CommandParameter, which MvvmCross's swiss
                // syntax accepts, only log this warning and are otherwise ignored.
                default: MvxLogHost.Warn("Unknown binding option " + key); break;
            }
        }

        private static object Value(string value)
        {
            if (value.Length >= 2 && (value[0] == '\'' || value[0] == '"') && value[value.Length - 1] == value[0]) return value.Substring(1, value.Length - 2);
            if (bool.TryParse(value, out var flag)) return flag;
            // A value with a fraction, such as 1.5, stays a string in this stub, whereas
            // MvvmCross's parser reads it as a number.
            if (long.TryParse(value, NumberStyles.Integer, CultureInfo.InvariantCulture, out var number)) return number;
            return value;
        }

        /// <summary>Splits at the separator where it is outside quotes.</summary>
        private static IEnumerable<string> Split(string text, char separator)
        {
            int start = 0;
            char quote = '\0';
            for (int i = 0; i < text.Length; i++)
            {
                var c = text[i];
                if (quote != '\0') { if (c == quote) quote = '\0'; }
                else if (c == '\'' || c == '"') quote = c;
                else if (c == separator)
                {
                    yield return text.Substring(start, i - start);
                    start = i + 1;
                }
            }
            yield return text.Substring(start);
        }
    }
}
