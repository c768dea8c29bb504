// Stands in for MvvmLightAppCompat (AppCompatActivityBase, navigation parameters, DispatcherHelper)
// and for MvvmLight's Android binding helpers (GalaSoft.MvvmLight.Helpers: Binding, SetBinding,
// SetCommand, ObservableAdapter), which the netstandard MvvmLightLibsStd10 package does not hold.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using System.Windows.Input;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace MvvmLightAppCompat.Views
{
    public class AppCompatActivityBase : AndroidX.AppCompat.App.AppCompatActivity
    {
        public AppCompatActivityBase() { }
        public AppCompatActivityBase(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }
        /// <summary>The activity in the foreground: the last one resumed.</summary>
        public static AppCompatActivityBase CurrentActivity { get; private set; }
        /// <summary>The key the navigation service just navigated to; the next activity to resume takes it.</summary>
        public static string NextPageKey { get; set; }
        public static int ThemeResource { get; set; }
        public string ActivityKey { get; private set; }

        protected override void OnCreate(Bundle savedInstanceState)
        {
            if (ThemeResource != 0) SetTheme(ThemeResource);
            base.OnCreate(savedInstanceState);
        }
        protected override void OnResume()
        {
            base.OnResume();
            CurrentActivity = this;
            if (string.IsNullOrEmpty(ActivityKey)) { ActivityKey = NextPageKey; NextPageKey = null; }
        }
        /// <summary>Discards the current page: the foreground activity goes back.</summary>
        public static void GoBack() => CurrentActivity?.OnBackPressed();
    }

    public interface INavigationService
    {
        void Configure(string key, Type activityType);
        object GetAndRemoveParameter(Intent intent);
        T GetAndRemoveParameter<T>(Intent intent);
    }

    public class NavigationParameter
    {
        public NavigationParameter(object content, ActivityFlags flags) { Content = content; Flags = flags; }
        public object Content { get; }
        public ActivityFlags Flags { get; }
    }
}

namespace MvvmLightAppCompat.Threading
{
    public static class DispatcherHelper
    {
        /// <summary>Runs the action now on the main thread, else queues it on the main loop.</summary>
        public static void CheckBeginInvokeOnUI(Action action)
        {
            if (action == null) return;
            var looper = Looper.MainLooper;
            if (Looper.MyLooper() == looper) action(); else new Handler(looper).Post(action);
        }
    }
}

namespace GalaSoft.MvvmLight.Helpers
{
    public enum BindingMode { Default = 0, OneTime = 1, OneWay = 2, TwoWay = 3 }

    public abstract class Binding
    {
        public BindingMode Mode { get; protected set; }
        public abstract void Detach();
        public abstract event EventHandler ValueChanged;
    }

    /// <summary>
    /// Keeps a target property in step with a source property path: every INotifyPropertyChanged
    /// object on the path is observed; two-way bindings also watch the target view's change event
    /// (TextChanged for Text, CheckedChange for Checked).
    /// </summary>
    public class Binding<TSource, TTarget> : Binding
    {
        static readonly Dictionary<string, string> TargetEvents = new Dictionary<string, string> { ["Text"] = "TextChanged", ["Checked"] = "CheckedChange" };
        readonly PathObserver _source, _target;
        readonly List<Action> _detach = new List<Action>();
        Func<TSource, TTarget> _toTarget;
        Func<TTarget, TSource> _toSource;
        bool _updating;

        public Binding(LambdaExpression sourceExpression, LambdaExpression targetExpression, BindingMode mode, TSource fallbackValue, TSource targetNullValue)
        {
            Mode = mode;
            FallbackValue = fallbackValue;
            TargetNullValue = targetNullValue;
            _source = new PathObserver(sourceExpression, mode == BindingMode.OneTime ? null : (Action)SourceChanged);
            if (targetExpression != null)
            {
                _target = new PathObserver(targetExpression, mode == BindingMode.TwoWay ? (Action)TargetChanged : null);
                if (mode == BindingMode.TwoWay && _target.Owner is object view && TargetEvents.TryGetValue(_target.LastName, out var evName))
                {
                    var ev = view.GetType().GetEvent(evName);
                    if (ev != null) { var h = Events.Handler(ev.EventHandlerType, TargetChanged); ev.AddEventHandler(view, h); _detach.Add(() => ev.RemoveEventHandler(view, h)); }
                }
            }
            SourceChanged();
        }

        public TSource FallbackValue { get; set; }
        public TSource TargetNullValue { get; set; }
        public TSource Value { get; private set; }
        public override event EventHandler ValueChanged;

        public Binding<TSource, TTarget> ConvertSourceToTarget(Func<TSource, TTarget> convert) { _toTarget = convert; SourceChanged(); return this; }
        public Binding<TSource, TTarget> ConvertTargetToSource(Func<TTarget, TSource> convert) { _toSource = convert; return this; }

        void SourceChanged()
        {
            if (_updating) return;
            var value = _source.TryGet(out var raw) ? raw == null ? TargetNullValue : (TSource)raw : FallbackValue;
            Value = value;
            if (_target != null)
            {
                _updating = true;
                try { _target.Set(_toTarget != null ? _toTarget(value) : Convert<TTarget>(value)); }
                // A value the target can't take as it is waits for the converter chained next.
                catch (Exception e) when (_toTarget == null && (e is ArgumentException || e is InvalidCastException || e is FormatException)) { }
                finally { _updating = false; }
            }
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        void TargetChanged()
        {
            if (_updating || !_target.TryGet(out var raw)) return;
            _updating = true;
            try { Value = _toSource != null ? _toSource((TTarget)raw) : Convert<TSource>(raw); _source.Set(Value); }
            finally { _updating = false; }
            ValueChanged?.Invoke(this, EventArgs.Empty);
        }

        static T Convert<T>(object value)
        {
            if (value is T t) return t;
            if (value == null) return default;
            if (typeof(T) == typeof(string)) return (T)(object)value.ToString();
            var type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
            return (T)(type.IsEnum ? Enum.ToObject(type, value) : System.Convert.ChangeType(value, type, CultureInfo.CurrentCulture));
        }

        public override void Detach()
        {
            _source.Dispose();
            _target?.Dispose();
            foreach (var d in _detach) d();
            _detach.Clear();
        }
    }

    /// <summary>A member path from a lambda (() => A.B.C), with PropertyChanged observed on every object along it.</summary>
    sealed class PathObserver : IDisposable
    {
        readonly object _root;
        readonly MemberInfo[] _path;
        readonly Action _changed;
        readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> _hooks = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();

        public PathObserver(LambdaExpression lambda, Action changed)
        {
            var members = new List<MemberInfo>();
            var e = lambda.Body;
            while (e is UnaryExpression u && u.NodeType == ExpressionType.Convert) e = u.Operand;
            while (e is MemberExpression m) { members.Insert(0, m.Member); e = m.Expression; }
            if (members.Count == 0) throw new ArgumentException("The binding path must be a property or field: " + lambda);
            _root = e == null ? null : e is ConstantExpression c ? c.Value : Expression.Lambda(e).Compile().DynamicInvoke();
            _path = members.ToArray();
            _changed = changed;
            Hook();
        }

        public string LastName => _path[_path.Length - 1].Name;
        /// <summary>The object holding the last member, or null when the path is broken.</summary>
        public object Owner
        {
            get
            {
                var o = _root;
                for (var i = 0; i < _path.Length - 1; i++) { if (o == null && !IsStatic(_path[i])) return null; o = Get(o, _path[i]); }
                return o;
            }
        }

        static object Get(object o, MemberInfo m) => m is PropertyInfo p ? p.GetValue(o) : ((FieldInfo)m).GetValue(o);

        void Hook()
        {
            if (_changed == null) return;
            var o = _root;
            for (var i = 0; i < _path.Length; i++)
            {
                var name = _path[i].Name;
                if (o is INotifyPropertyChanged npc)
                {
                    PropertyChangedEventHandler h = (s, a) => { if (string.IsNullOrEmpty(a.PropertyName) || a.PropertyName == name) { Unhook(); Hook(); _changed(); } };
                    npc.PropertyChanged += h;
                    _hooks.Add((npc, h));
                }
                if (i == _path.Length - 1 || (o == null && !IsStatic(_path[i]))) break;
                o = Get(o, _path[i]);
                if (o == null) break;
            }
        }
        static bool IsStatic(MemberInfo m) => m is PropertyInfo p ? p.GetMethod.IsStatic : ((FieldInfo)m).IsStatic;
        void Unhook() { foreach (var (npc, h) in _hooks) npc.PropertyChanged -= h; _hooks.Clear(); }

        public bool TryGet(out object value)
        {
            value = null;
            var o = _root;
            for (var i = 0; i < _path.Length; i++)
            {
                if (o == null && !IsStatic(_path[i])) return false;
                o = Get(o, _path[i]);
            }
            value = o;
            return true;
        }

        public void Set(object value)
        {
            var owner = Owner;
            var last = _path[_path.Length - 1];
            if (owner == null && !IsStatic(last)) return;
            if (last is PropertyInfo p) { if (p.CanWrite) p.SetValue(owner, value); } else ((FieldInfo)last).SetValue(owner, value);
        }

        public void Dispose() => Unhook();
    }

    static class Events
    {
        /// <summary>A handler of any event-handler type that runs the action.</summary>
        public static Delegate Handler(Type handlerType, Action action)
        {
            var ps = handlerType.GetMethod("Invoke").GetParameters().Select(p => Expression.Parameter(p.ParameterType, p.Name)).ToArray();
            return Expression.Lambda(handlerType, Expression.Invoke(Expression.Constant(action)), ps).Compile();
        }
    }

    public static class Extensions
    {
        public static Binding<TSource, TTarget> SetBinding<TSource, TTarget>(this object source, Expression<Func<TSource>> sourcePropertyExpression,
            Expression<Func<TTarget>> targetPropertyExpression = null, BindingMode mode = BindingMode.Default, TSource fallbackValue = default, TSource targetNullValue = default)
            => new Binding<TSource, TTarget>(sourcePropertyExpression, targetPropertyExpression, mode, fallbackValue, targetNullValue);

        public static Binding<TSource, TSource> SetBinding<TSource>(this object source, Expression<Func<TSource>> sourcePropertyExpression,
            BindingMode mode = BindingMode.Default, TSource fallbackValue = default, TSource targetNullValue = default)
            => new Binding<TSource, TSource>(sourcePropertyExpression, null, mode, fallbackValue, targetNullValue);

        /// <summary>Runs the command on the element's default event (CheckedChange for a check box, else Click); CanExecute drives Enabled.</summary>
        public static void SetCommand(this object element, ICommand command) => element.SetCommand(element is CompoundButton ? "CheckedChange" : "Click", command);

        public static void SetCommand(this object element, string eventName, ICommand command)
        {
            var ev = element.GetType().GetEvent(eventName) ?? throw new ArgumentException("Event not found: " + eventName, nameof(eventName));
            ev.AddEventHandler(element, Events.Handler(ev.EventHandlerType, () => { if (command.CanExecute(null)) command.Execute(null); }));
            if (element is View view)
            {
                view.Enabled = command.CanExecute(null);
                command.CanExecuteChanged += (s, e) => view.Enabled = command.CanExecute(null);
            }
        }
    }

    public static class ExtensionsAndroid
    {
        public static ObservableAdapter<T> GetAdapter<T>(this IList<T> list, Func<int, T, View, View> getTemplateDelegate) =>
            new ObservableAdapter<T> { DataSource = list, GetTemplateDelegate = getTemplateDelegate };
        public static ObservableAdapter<T> GetAdapter<T>(this ObservableCollection<T> collection, Func<int, T, View, View> getTemplateDelegate) =>
            new ObservableAdapter<T> { DataSource = collection, GetTemplateDelegate = getTemplateDelegate };
    }

    /// <summary>A list adapter over a list; an observable list's changes refresh the list view.</summary>
    public class ObservableAdapter<T> : BaseAdapter<T>
    {
        IList<T> _list;
        public IList<T> DataSource
        {
            get => _list;
            set
            {
                if (_list is INotifyCollectionChanged old) old.CollectionChanged -= Changed;
                _list = value;
                if (_list is INotifyCollectionChanged now) now.CollectionChanged += Changed;
                NotifyDataSetChanged();
            }
        }
        public Func<int, T, View, View> GetTemplateDelegate { get; set; }
        void Changed(object sender, NotifyCollectionChangedEventArgs e) => NotifyDataSetChanged();
        public override int Count => _list?.Count ?? 0;
        public override T this[int position] => _list == null ? default : _list[position];
        public override long GetItemId(int position) => position;
        public override View GetView(int position, View convertView, ViewGroup parent) => GetTemplateDelegate == null ? convertView : GetTemplateDelegate(position, _list[position], convertView);
    }
}
