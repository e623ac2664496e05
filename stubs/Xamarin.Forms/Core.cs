// Stand-in for Xamarin.Forms (no registry here serves it), core part: bindable objects that keep
// their values by property name, bindings that follow their paths both ways, the dispatcher.
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public abstract class BindingBase
    {
        public string StringFormat { get; set; }
    }

    public class Binding : BindingBase
    {
        public string Path { get; set; }

        internal string[] Parts => string.IsNullOrEmpty(Path) || Path == "." ? new string[0] : Path.Split('.');

        public object Evaluate(object source)
        {
            foreach (var part in Parts)
                source = source?.GetType().GetProperty(part)?.GetValue(source);
            return StringFormat != null && source != null ? string.Format(StringFormat, source) : source;
        }
    }

    class BindingExpression
    {
        static readonly HashSet<string> twoWayByDefault = new HashSet<string> { "Entry.Text", "Editor.Text", "SearchBar.Text",
            "Picker.SelectedItem", "DatePicker.Date", "Stepper.Value", "RefreshView.IsRefreshing", "ListView.SelectedItem", "CollectionView.SelectedItem" };
        readonly BindableObject target;
        readonly string property;
        readonly Binding binding;
        readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> subscriptions = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

        public BindingExpression(BindableObject target, string property, Binding binding)
        {
            this.target = target;
            this.property = property;
            this.binding = binding;
        }

        /// <summary>
        /// Two-way only for the listed exact type and property names, so a subclass of Entry binds
        /// one way, and no Binding mode can change it; in Xamarin.Forms the default mode comes from
        /// the bindable property and Binding.Mode can override it.
        /// </summary>
        public bool TwoWay => twoWayByDefault.Contains(target.GetType().Name + "." + property);

        object Source => target.BindingContext;

        public void Apply()
        {
            foreach (var (source, handler) in subscriptions) source.PropertyChanged -= handler;
            subscriptions.Clear();
            object current = Source;
            if (current == null) return;
            foreach (var part in binding.Parts)
            {
                if (current is INotifyPropertyChanged notifier)
                {
                    PropertyChangedEventHandler handler = (s, e) => { if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == part) Apply(); };
                    notifier.PropertyChanged += handler;
                    subscriptions.Add((notifier, handler));
                }
                current = current.GetType().GetProperty(part)?.GetValue(current);
                if (current == null) break;
            }
            if (binding.StringFormat != null && current != null) current = string.Format(binding.StringFormat, current);
            target.SetFromBinding(property, current);
        }

        public void PushBack(object value)
        {
            object current = Source;
            var parts = binding.Parts;
            for (int i = 0; i < parts.Length - 1 && current != null; i++)
                current = current.GetType().GetProperty(parts[i])?.GetValue(current);
            var member = parts.Length == 0 ? null : current?.GetType().GetProperty(parts[parts.Length - 1]);
            if (member == null || !member.CanWrite) return;
            var converted = BindableObject.Convert(value, member.PropertyType);
            if (converted != BindableObject.Invalid) member.SetValue(current, converted);
        }
    }

    public class BindableObject : INotifyPropertyChanged
    {
        internal static readonly object Invalid = new object();
        internal readonly Dictionary<string, object> Values = new Dictionary<string, object>();
        readonly Dictionary<string, BindingExpression> bindings = new Dictionary<string, BindingExpression>();
        object context;
        bool ownContext;
        string applying;

        public event PropertyChangedEventHandler PropertyChanged;

        public object BindingContext
        {
            get => context;
            set { ownContext = true; SetContext(value); }
        }

        void SetContext(object value)
        {
            context = value;
            foreach (var binding in bindings.Values.ToList()) binding.Apply();
            foreach (var child in LogicalChildren().Where(c => !c.ownContext)) child.SetContext(value);
        }

        internal IEnumerable<BindableObject> LogicalChildren() => Values.Values.SelectMany(v =>
            v is BindableObject b ? new[] { b } : v is IEnumerable<BindableObject> list ? list : Enumerable.Empty<BindableObject>()).ToList();

        public IEnumerable<BindableObject> Descendants() => LogicalChildren().SelectMany(c => new[] { c }.Concat(c.Descendants()));

        /// <summary>
        /// An unset property gives null here, where Xamarin.Forms returns the bindable property's
        /// default value.
        /// </summary>
        public object GetValue([CallerMemberName] string propertyName = null) => Values.TryGetValue(propertyName, out var v) ? v : null;

        protected T Get<T>(T defaultValue = default, [CallerMemberName] string propertyName = null) => Values.TryGetValue(propertyName, out var v) && v is T t ? t : defaultValue;

        protected IList<T> GetList<T>([CallerMemberName] string propertyName = null)
        {
            if (!Values.TryGetValue(propertyName, out var list)) Values[propertyName] = list = new List<T>();
            return (IList<T>)list;
        }

        public bool SetValue(object value, [CallerMemberName] string propertyName = null)
        {
            var old = GetValue(propertyName);
            if (Equals(old, value)) return false;
            Values[propertyName] = value;
            if (value is BindableObject child && !child.ownContext && context != null) child.SetContext(context);
            if (applying != propertyName && bindings.TryGetValue(propertyName, out var binding) && binding.TwoWay) binding.PushBack(value);
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
            return true;
        }

        /// <summary>Sets a property by name as a user or the XAML would: through its setter where the type declares it.</summary>
        public void SetProperty(string propertyName, object value)
        {
            var member = GetType().GetProperty(propertyName);
            if (member == null || !member.CanWrite) { SetValue(value, propertyName); return; }
            var converted = Convert(value, member.PropertyType);
            if (converted != Invalid) member.SetValue(this, converted);
        }

        internal void SetFromBinding(string propertyName, object value)
        {
            var previous = applying;
            applying = propertyName;
            try { SetProperty(propertyName, value); }
            finally { applying = previous; }
        }

        public void SetBinding(string propertyName, BindingBase binding)
        {
            var expression = new BindingExpression(this, propertyName, (Binding)binding);
            bindings[propertyName] = expression;
            expression.Apply();
        }

        internal static object Convert(object value, Type type)
        {
            if (value == null) return type.IsValueType && Nullable.GetUnderlyingType(type) == null ? Invalid : null;
            if (type.IsInstanceOfType(value)) return value;
            type = Nullable.GetUnderlyingType(type) ?? type;
            if (type == typeof(string)) return value.ToString();
            try
            {
                if (value is string text)
                {
                    if (type.IsEnum) return Enum.Parse(type, text);
                    if (type == typeof(ImageSource)) return ImageSource.FromFile(text);
                    if (type == typeof(WebViewSource)) return (WebViewSource)text;
                    if (type == typeof(DateTime)) return DateTime.ParseExact(text, "dd/MM/yyyy", CultureInfo.InvariantCulture);
                }
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception) { return Invalid; }
        }
    }

    public class Command : ICommand
    {
        readonly Action execute;
        public Command(Action execute) { this.execute = execute; }
        public event EventHandler CanExecuteChanged;
        public bool CanExecute(object parameter) => true;
        public void Execute(object parameter) => execute();
    }

    /// <summary>One thread runs the app's work and continuations in order, and counts async-void operations.</summary>
    public class Dispatcher : SynchronizationContext
    {
        readonly BlockingCollection<(SendOrPostCallback, object)> queue = new BlockingCollection<(SendOrPostCallback, object)>();
        int queued, operations;
        public static readonly List<Exception> Errors = new List<Exception>();

        public Dispatcher()
        {
            new Thread(() =>
            {
                SetSynchronizationContext(this);
                foreach (var (callback, state) in queue.GetConsumingEnumerable())
                {
                    try { callback(state); }
                    catch (Exception e) { lock (Errors) Errors.Add(e); }
                    finally { Interlocked.Decrement(ref queued); }
                }
            }) { IsBackground = true }.Start();
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Interlocked.Increment(ref queued);
            queue.Add((d, state));
        }

        public override void OperationStarted() => Interlocked.Increment(ref operations);
        public override void OperationCompleted() => Interlocked.Decrement(ref operations);

        /// <summary>Runs the action on the app's thread, then waits until the app is idle: nothing queued and
        /// no async-void operation running except those waiting for an open dialog.</summary>
        public void Run(Action action, int timeoutMs = 30000)
        {
            Post(_ => action(), null);
            var end = DateTime.Now.AddMilliseconds(timeoutMs);
            while ((queued > 0 || operations > Dialog.Open.Count) && DateTime.Now < end) Thread.Sleep(5);
            Thread.Sleep(20);
            while ((queued > 0 || operations > Dialog.Open.Count) && DateTime.Now < end) Thread.Sleep(5);
        }
    }
}
