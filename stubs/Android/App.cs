// Stands in for the Android host: Android.App (Application, Activity and their lifecycles, dialogs,
// notifications, manifest attributes), the root Android.Manifest/Android.Resource, and AndroidHost:
// the device and system side (task stack, main loop access, installed handlers, network state).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Manifest
    {
        public static class Permission
        {
            public const string AccessFineLocation = "android.permission.ACCESS_FINE_LOCATION", NearbyWifiDevices = "android.permission.NEARBY_WIFI_DEVICES",
                PostNotifications = "android.permission.POST_NOTIFICATIONS", WriteExternalStorage = "android.permission.WRITE_EXTERNAL_STORAGE";
        }
    }

    /// <summary>The platform's own resources (android.R).</summary>
    public static class Resource
    {
        public static class Attribute { public const int StateChecked = 16842912; }
        public static class Color { public const int DarkerGray = 17170432, Transparent = 17170445; }
        public static class Id { public const int Content = 16908290, Home = 16908332, Message = 16908299, Text1 = 16908308, Title = 16908310; }
        public static class Layout { public const int SimpleListItem1 = 17367043, SimpleExpandableListItem1 = 17367046, SimpleSpinnerItem = 17367048, SimpleSpinnerDropDownItem = 17367049, SimpleListItemActivated1 = 17367062; }
    }
}

namespace Android.Util
{
    public class AndroidRuntimeException : Java.Lang.RuntimeException { public AndroidRuntimeException(string message) : base(message) { } }
}

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1, FirstUser = 1 }
    [Flags] public enum PopBackStackFlags { None = 0, Inclusive = 1 }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public ConfigChanges ConfigurationChanges { get; set; }
        public bool Exported { get; set; }
        public string Icon { get; set; }
        public string Label { get; set; }
        public LaunchMode LaunchMode { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public string Theme { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class ApplicationAttribute : Attribute { public bool Debuggable { get; set; } public string Icon { get; set; } public string Label { get; set; } }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataHost { get; set; }
        public string DataScheme { get; set; }
    }

    public abstract class Service : ContextWrapper { }

    public class Application : ContextWrapper
    {
        static Application _current;
        readonly List<IActivityLifecycleCallbacks> _callbacks = new List<IActivityLifecycleCallbacks>();

        public Application() { _current = this; }
        public Application(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : this() { }

        /// <summary>The application context; a plain one when no app class was created.</summary>
        public static Android.Content.Context Context { get { lock (typeof(Application)) return _current ?? new Application(); } }
        internal static Application Current => _current;
        public static SynchronizationContext SynchronizationContext => Looper.MainLooper.Context;
        public override Android.Content.Context ApplicationContext => this;

        public virtual void OnCreate() { }

        public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Add(callback); }
        public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback) { lock (_callbacks) _callbacks.Remove(callback); }
        internal static void Dispatch(Action<IActivityLifecycleCallbacks> call)
        {
            var app = _current;
            if (app == null) return;
            IActivityLifecycleCallbacks[] callbacks;
            lock (app._callbacks) callbacks = app._callbacks.ToArray();
            foreach (var c in callbacks) call(c);
        }

        public interface IActivityLifecycleCallbacks
        {
            void OnActivityCreated(Activity activity, Bundle savedInstanceState);
            void OnActivityDestroyed(Activity activity);
            void OnActivityPaused(Activity activity);
            void OnActivityResumed(Activity activity);
            void OnActivitySaveInstanceState(Activity activity, Bundle outState);
            void OnActivityStarted(Activity activity);
            void OnActivityStopped(Activity activity);
        }
    }

    public class Activity : ContextWrapper
    {
        internal enum Stage { None, Created, Started, Resumed, Paused, Stopped, Destroyed }
        internal Stage State;
        internal Activity Caller;
        internal int RequestCode = -1;
        internal Result ResultCode = Result.Canceled;
        internal Intent ResultData;
        internal Menu OptionsMenu;
        internal readonly HashSet<string> AskedPermissions = new HashSet<string>();
        Window _window;

        public Activity() { }
        public Activity(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) { }

        public Intent Intent { get; set; }
        public Window Window => _window ??= new Window(this);
        public bool IsFinishing { get; internal set; }
        public virtual string Title { get; set; }
        public string LocalClassName => GetType().Name;
        public LayoutInflater LayoutInflater => LayoutInflater.From(this);
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public int ThemeResId { get; private set; }
        public virtual void SetTheme(int resid) => ThemeResId = resid;

        protected virtual void OnCreate(Bundle savedInstanceState) => Application.Dispatch(c => c.OnActivityCreated(this, savedInstanceState));
        protected virtual void OnStart() => Application.Dispatch(c => c.OnActivityStarted(this));
        protected virtual void OnRestart() { }
        protected virtual void OnResume() => Application.Dispatch(c => c.OnActivityResumed(this));
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() => Application.Dispatch(c => c.OnActivityPaused(this));
        protected virtual void OnStop() => Application.Dispatch(c => c.OnActivityStopped(this));
        protected virtual void OnSaveInstanceState(Bundle outState) => Application.Dispatch(c => c.OnActivitySaveInstanceState(this, outState));
        protected virtual void OnDestroy() => Application.Dispatch(c => c.OnActivityDestroyed(this));
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        internal void PerformCreate(Bundle b) => OnCreate(b);
        internal void PerformStart() => OnStart();
        internal void PerformRestart() => OnRestart();
        internal void PerformResume() { OnResume(); OnPostResume(); }
        internal void PerformPause() => OnPause();
        internal void PerformStop() { OnStop(); OnSaveInstanceState(new Bundle()); }
        internal void PerformDestroy() => OnDestroy();
        internal void PerformActivityResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void SetContentView(int layoutResID) => Window.SetContentView(LayoutInflater.Inflate(layoutResID, Window.ContentParent, false));
        public virtual void SetContentView(View view) => Window.SetContentView(view);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);
        public View FindViewById(int id) => Window.DecorView.FindViewById(id);

        public override void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);
        public void StartActivityForResult(Intent intent, int requestCode) => AndroidHost.StartActivity(this, intent, requestCode);
        public void StartActivityForResult(Intent intent, int requestCode, Bundle options) => AndroidHost.StartActivity(this, intent, requestCode);
        public void Finish() => AndroidHost.Finish(this);
        public void FinishAffinity() => AndroidHost.FinishAffinity();
        public void Recreate() => AndroidHost.Recreate(this);
        public void RunOnUiThread(Action action) { if (Looper.MainLooper.IsCurrentThread) action(); else Looper.MainLooper.Post(action); }

        public void RequestPermissions(string[] permissions, int requestCode) => AndroidHost.RequestPermissions(this, permissions, requestCode);
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public bool ShouldShowRequestPermissionRationale(string permission) => AskedPermissions.Contains(permission) && !AndroidHost.Device.GrantedPermissions.Contains(permission);

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        internal virtual void PrepareOptionsMenu(IMenu menu) => OnPrepareOptionsMenu(menu);
        internal virtual bool SelectOptionsItem(IMenuItem item) => OnOptionsItemSelected(item);

        public virtual void OnBackPressed() => Finish();
    }

    public class Dialog : Java.Lang.Object, IDialogInterface
    {
        bool _cancelable = true;
        public Dialog(Context context) : this(context, 0) { }
        public Dialog(Context context, int themeResId) { Context = context; Window = new Window(context); }
        public Context Context { get; }
        public Window Window { get; }
        public bool IsShowing { get; private set; }
        public string Title { get; private set; }
        public event EventHandler DismissEvent, CancelEvent, ShowEvent;

        public void SetTitle(string title) => Title = title;
        public void SetCancelable(bool flag) => _cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) { }
        public void SetContentView(View view) => Window.SetContentView(view);
        public T FindViewById<T>(int id) where T : View => Window.DecorView.FindViewById<T>(id);

        public virtual void Show()
        {
            if (IsShowing) return;
            IsShowing = true;
            lock (AndroidHost.Dialogs) AndroidHost.Dialogs.Add(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        }
        public virtual void Dismiss()
        {
            if (!IsShowing) return;
            IsShowing = false;
            lock (AndroidHost.Dialogs) AndroidHost.Dialogs.Remove(this);
            DismissEvent?.Invoke(this, EventArgs.Empty);
        }
        public void Cancel() { CancelEvent?.Invoke(this, EventArgs.Empty); Dismiss(); }
        /// <summary>The back key: cancels the dialog when it is cancelable.</summary>
        public virtual void OnBackPressed() { if (_cancelable) Cancel(); }
    }

    public enum DialogButtonType { Positive = -1, Negative = -2, Neutral = -3 }

    public class AlertDialog : Dialog
    {
        readonly Dictionary<int, Button> _buttons = new Dictionary<int, Button>();
        internal AlertDialog(Context context) : base(context) { }
        public Button GetButton(int whichButton) => _buttons.TryGetValue(whichButton, out var b) ? b : null;

        internal void Build(string title, string message, View view, List<(int which, string label, EventHandler<DialogClickEventArgs> handler)> buttons)
        {
            if (title != null) SetTitle(title);
            var content = new LinearLayout(Context);
            if (message != null) content.AddView(new TextView(Context) { Id = Resource.Id.Message, Text = message });
            if (view != null) content.AddView(view);
            foreach (var (which, label, handler) in buttons)
            {
                var button = new Button(Context) { Text = label };
                button.Click += (s, e) => { handler?.Invoke(this, new DialogClickEventArgs(which)); Dismiss(); };
                _buttons[which] = button;
                content.AddView(button);
            }
            SetContentView(content);
        }

        public class Builder : Java.Lang.Object
        {
            readonly Context _context;
            string _title, _message;
            View _view;
            bool _cancelable = true;
            readonly List<(int, string, EventHandler<DialogClickEventArgs>)> _buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
            public Builder(Context context) { _context = context; }
            public Builder(Context context, int themeResId) : this(context) { }
            public Builder SetTitle(string title) { _title = title; return this; }
            public Builder SetMessage(string message) { _message = message; return this; }
            public Builder SetView(View view) { _view = view; return this; }
            public Builder SetCancelable(bool cancelable) { _cancelable = cancelable; return this; }
            Builder Button(DialogButtonType which, string text, EventHandler<DialogClickEventArgs> handler) { _buttons.RemoveAll(b => b.Item1 == (int)which); _buttons.Add(((int)which, text, handler)); return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Positive, text, handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Negative, text, handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) => Button(DialogButtonType.Neutral, text, handler);
            public AlertDialog Create()
            {
                var dialog = new AlertDialog(_context);
                dialog.Build(_title, _message, _view, _buttons.OrderBy(b => -b.Item1).ToList());
                dialog.SetCancelable(_cancelable);
                return dialog;
            }
            public AlertDialog Show() { var d = Create(); d.Show(); return d; }
        }
    }

    public class DatePickerDialog : AlertDialog
    {
        public interface IOnDateSetListener { void OnDateSet(DatePicker view, int year, int month, int dayOfMonth); }
        public DatePickerDialog(Context context, IOnDateSetListener listener, int year, int month, int dayOfMonth) : base(context)
        {
            DatePicker = new DatePicker(context);
            DatePicker.UpdateDate(year, month, dayOfMonth);
            Build(null, null, DatePicker, new List<(int, string, EventHandler<DialogClickEventArgs>)> {
                ((int)DialogButtonType.Positive, "OK", (s, e) => listener?.OnDateSet(DatePicker, DatePicker.Year, DatePicker.Month, DatePicker.DayOfMonth)),
                ((int)DialogButtonType.Negative, "Cancel", null) });
        }
        public DatePicker DatePicker { get; }
    }

    public enum NotificationImportance { None = 0, Min = 1, Low = 2, Default = 3, High = 4 }
    public class Notification : Java.Lang.Object
    {
        public const string CategoryProgress = "progress";
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public string Category { get; internal set; }
        public int SmallIcon { get; internal set; }
        public (int max, int progress, bool indeterminate) Progress { get; internal set; }
    }
    public class NotificationChannel : Java.Lang.Object
    {
        public NotificationChannel(string id, string name, NotificationImportance importance) { Id = id; Name = name; Importance = importance; }
        public string Id { get; }
        public string Name { get; }
        public NotificationImportance Importance { get; }
        public string Description { get; set; }
    }
    public class NotificationManager : Java.Lang.Object
    {
        public bool AreNotificationsEnabled() => AndroidHost.Device.SdkInt < 33 || AndroidHost.Device.GrantedPermissions.Contains(Manifest.Permission.PostNotifications);
        public void CreateNotificationChannel(NotificationChannel channel) { lock (AndroidHost.Device.NotificationChannels) AndroidHost.Device.NotificationChannels[channel.Id] = channel; }
        public void Notify(int id, Notification notification) { if (AreNotificationsEnabled()) lock (AndroidHost.Device.Notifications) AndroidHost.Device.Notifications[id] = notification; }
        public void Cancel(int id) { lock (AndroidHost.Device.Notifications) AndroidHost.Device.Notifications.Remove(id); }
    }

    /// <summary>
    /// The system side of the stand-in: the app's folders and resources, the device, the task's
    /// activity stack and the dialogs on screen, and work on the main loop.
    /// </summary>
    public static class AndroidHost
    {
        static string _packageName, _versionName;
        static Type _resourceClass;
        static readonly Dictionary<string, Dictionary<string, int>> ResourceIds = new Dictionary<string, Dictionary<string, int>>();
        internal static readonly List<Activity> Task = new List<Activity>();
        internal static readonly List<Dialog> Dialogs = new List<Dialog>();
        static readonly List<Exception> CrashList = new List<Exception>();
        static readonly List<string> MessageList = new List<string>();

        /// <summary>The app's private data folder (files, cache, shared_prefs).</summary>
        public static string DataDir { get; set; } = Path.Combine(AppContext.BaseDirectory, "android-data");
        /// <summary>The folder the app's assets ship in.</summary>
        public static string AssetsDir { get; set; } = Path.Combine(AppContext.BaseDirectory, "Assets");
        /// <summary>The app's Resources folder (layout/, menu/, values/ ...).</summary>
        public static string ResourcesDir { get; set; } = Path.Combine(AppContext.BaseDirectory, "Resources");
        /// <summary>The app's generated Resource class; found beside the Application class when not given.</summary>
        public static Type ResourceClass
        {
            get => _resourceClass ??= FindResourceClass();
            set { _resourceClass = value; lock (ResourceIds) ResourceIds.Clear(); }
        }
        /// <summary>The package the app's manifest (AndroidManifest.xml beside the program) names, as Android takes it.</summary>
        static readonly Lazy<string> ManifestPackage = new Lazy<string>(() => { var f = Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"); return File.Exists(f) ? XDocument.Load(f).Root.Attribute("package")?.Value : null; });
        public static string PackageName { get => _packageName ?? ManifestPackage.Value ?? Application.Current?.GetType().Namespace?.ToLowerInvariant() ?? "app"; set => _packageName = value; }
        public static string VersionName { get => _versionName ?? (Application.Current?.GetType() ?? typeof(AndroidHost)).Assembly.GetName().Version?.ToString(); set => _versionName = value; }
        public static DeviceState Device { get; } = new DeviceState();

        /// <summary>The task's activities, bottom first.</summary>
        public static IReadOnlyList<Activity> Activities { get { lock (Task) return Task.ToArray(); } }
        public static Activity TopActivity { get { lock (Task) return Task.LastOrDefault(); } }
        public static IReadOnlyList<Dialog> ShownDialogs { get { lock (Dialogs) return Dialogs.ToArray(); } }
        /// <summary>Toasts and snackbars shown, oldest first.</summary>
        public static IReadOnlyList<string> Messages { get { lock (MessageList) return MessageList.ToArray(); } }
        /// <summary>Exceptions that escaped UI work with no handler taking them.</summary>
        public static IReadOnlyList<Exception> Crashes { get { lock (CrashList) return CrashList.ToArray(); } }

        internal static void ShowMessage(string text) { lock (MessageList) MessageList.Add(text); Util.Log.Info("Host", text); }
        internal static void Crash(Exception e) { lock (CrashList) CrashList.Add(e); Util.Log.Error("AndroidRuntime", "FATAL EXCEPTION: " + e); }

        public static Task RunOnMain(Action action) => RunOnMain(() => { action(); return 0; });
        public static Task<T> RunOnMain<T>(Func<T> func)
        {
            var tcs = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
            Looper.MainLooper.Post(() => { try { tcs.SetResult(func()); } catch (Exception e) { tcs.SetException(e); } });
            return tcs.Task;
        }

        /// <summary>Waits until the main loop has nothing left to run.</summary>
        public static void Idle(int timeoutMillis = 10000)
        {
            var looper = Looper.MainLooper;
            if (looper.IsCurrentThread) throw new InvalidOperationException("Idle can't be awaited on the main thread");
            var until = DateTime.UtcNow.AddMilliseconds(timeoutMillis);
            do
            {
                using var done = new ManualResetEventSlim();
                looper.Post(done.Set);
                if (!done.Wait(until - DateTime.UtcNow)) throw new TimeoutException("The main loop stayed busy");
                Thread.Sleep(20);
            } while (looper.Pending > 0);
        }

        /// <summary>The user presses an options-menu item (or the toolbar's Home) of the activity on top.</summary>
        public static bool SelectMenuItem(Activity activity, int itemId)
        {
            var item = activity.OptionsMenu?.FindItem(itemId) ?? new MenuItem(itemId, null);
            return activity.SelectOptionsItem(item);
        }

        /// <summary>The user taps an item of a toolbar's own menu (Home: its navigation button) or of a navigation drawer.</summary>
        public static bool SelectMenuItem(View owner, int itemId)
        {
            if (owner is AndroidX.AppCompat.Widget.Toolbar t)
            {
                if (itemId != Resource.Id.Home) return t.RaiseMenuItemClick(t.Menu.FindItem(itemId));
                t.RaiseNavigationClick();
                return true;
            }
            return owner is Google.Android.Material.Navigation.NavigationView n && n.Select(n.Menu.FindItem(itemId));
        }

        /// <summary>The user presses the back key: the top dialog is cancelled, else the top activity goes back.</summary>
        public static void PressBack() => RunOnMain(() =>
        {
            var dialog = ShownDialogs.LastOrDefault();
            if (dialog != null) dialog.OnBackPressed(); else TopActivity?.OnBackPressed();
        });

        /// <summary>The user presses the home key: the activity on top goes to the background (paused, then stopped); the task stays.</summary>
        public static void PressHome() => RunOnMain(() => { if (TopActivity is Activity a) Down(a, false); });

        // ---- activities

        internal static Type FindActivityType(string className) => className == null ? null : AppTypes().FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && (t.FullName == className || t.Name == className));

        static IEnumerable<Type> AppTypes() => AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null); } });

        internal static void StartActivity(Context caller, Intent intent, int requestCode)
        {
            var type = intent.ComponentType;
            if (type == null)
            {
                if (!Device.CanHandle(intent)) throw new ActivityNotFoundException("No Activity found to handle " + intent);
                lock (Device.StartedIntents) Device.StartedIntents.Add(intent);
                return;
            }
            if (!(caller is Activity) && (intent.Flags & ActivityFlags.NewTask) == 0)
                throw new Util.AndroidRuntimeException("Calling startActivity() from outside of an Activity context requires the FLAG_ACTIVITY_NEW_TASK flag.");
            Looper.MainLooper.Post(() => Launch(type, intent, caller as Activity, requestCode));
        }

        static void Launch(Type type, Intent intent, Activity caller, int requestCode)
        {
            List<Activity> cleared;
            Activity previous;
            lock (Task)
            {
                var clearTop = (intent.Flags & ActivityFlags.ClearTop) != 0 ? Task.FindIndex(a => a.GetType() == type) : -1;
                cleared = (intent.Flags & (ActivityFlags.NewTask | ActivityFlags.ClearTask)) == (ActivityFlags.NewTask | ActivityFlags.ClearTask) ? Task.ToList()
                    : clearTop >= 0 ? Task.Skip(clearTop).ToList() : new List<Activity>();
                previous = Task.LastOrDefault();
            }
            if (previous != null && previous.State == Activity.Stage.Resumed) { previous.PerformPause(); previous.State = Activity.Stage.Paused; }
            var activity = (Activity)Activator.CreateInstance(type, true);
            activity.Intent = intent;
            activity.Caller = caller;
            activity.RequestCode = requestCode;
            lock (Task) Task.Add(activity);
            Up(activity, null);
            foreach (var a in cleared) { a.IsFinishing = true; lock (Task) Task.Remove(a); Down(a, true); }
            if (previous != null && !cleared.Contains(previous) && previous.State != Activity.Stage.Destroyed)
            {
                var noHistory = previous.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true || (previous.Intent?.Flags & ActivityFlags.NoHistory) != 0;
                if (noHistory) { previous.IsFinishing = true; lock (Task) Task.Remove(previous); }
                Down(previous, noHistory);
            }
        }

        /// <summary>Brings an activity up to resumed, in Android's order, stopping early when it finishes itself.</summary>
        static void Up(Activity a, Action beforeResume)
        {
            if (a.State == Activity.Stage.None) { a.PerformCreate(null); a.State = Activity.Stage.Created; if (a.IsFinishing) { Remove(a); return; } }
            if (a.State == Activity.Stage.Stopped) a.PerformRestart();
            if (a.State == Activity.Stage.Created || a.State == Activity.Stage.Stopped) { a.PerformStart(); a.State = Activity.Stage.Started; if (a.IsFinishing) { Remove(a); return; } }
            beforeResume?.Invoke();
            a.PerformResume();
            a.State = Activity.Stage.Resumed;
            if (a.IsFinishing) { Remove(a); return; }
            CreateOptionsMenu(a);
        }

        static void Remove(Activity a) { lock (Task) Task.Remove(a); Down(a, true); }

        static void Down(Activity a, bool destroy)
        {
            if (a.State == Activity.Stage.Resumed) { a.PerformPause(); a.State = Activity.Stage.Paused; }
            if (a.State == Activity.Stage.Paused || a.State == Activity.Stage.Started) { a.PerformStop(); a.State = Activity.Stage.Stopped; }
            if (destroy && a.State != Activity.Stage.Destroyed) { a.PerformDestroy(); a.State = Activity.Stage.Destroyed; }
        }

        internal static void CreateOptionsMenu(Activity a)
        {
            var menu = new Menu(a);
            if (a.OnCreateOptionsMenu(menu)) { a.PrepareOptionsMenu(menu); a.OptionsMenu = menu; }
        }

        internal static void Finish(Activity a)
        {
            if (a.IsFinishing && a.State == Activity.Stage.Destroyed) return;
            a.IsFinishing = true;
            if (a.State == Activity.Stage.None) return;
            Looper.MainLooper.Post(() =>
            {
                if (a.State == Activity.Stage.Destroyed) return;
                Activity next;
                bool wasTop;
                lock (Task) { wasTop = Task.LastOrDefault() == a; Task.Remove(a); next = Task.LastOrDefault(); }
                if (a.State == Activity.Stage.Resumed) { a.PerformPause(); a.State = Activity.Stage.Paused; }
                if (wasTop && next != null && next.State != Activity.Stage.Resumed)
                    Up(next, a.Caller == next && a.RequestCode >= 0 ? () => next.PerformActivityResult(a.RequestCode, a.ResultCode, a.ResultData) : (Action)null);
                Down(a, true);
            });
        }

        internal static void FinishAffinity()
        {
            foreach (var a in Activities.Reverse()) a.IsFinishing = true;
            Looper.MainLooper.Post(() => { foreach (var a in Activities.Reverse()) Remove(a); });
        }

        internal static void Recreate(Activity a) => Looper.MainLooper.Post(() =>
        {
            int index;
            lock (Task) index = Task.IndexOf(a);
            if (index < 0) return;
            var wasTop = index == Activities.Count - 1;
            Down(a, true);
            var fresh = (Activity)Activator.CreateInstance(a.GetType(), true);
            fresh.Intent = a.Intent; fresh.Caller = a.Caller; fresh.RequestCode = a.RequestCode;
            lock (Task) Task[index] = fresh;
            if (wasTop) Up(fresh, null); else { fresh.PerformCreate(null); fresh.State = Activity.Stage.Created; }
        });

        internal static void RequestPermissions(Activity a, string[] permissions, int requestCode) => Looper.MainLooper.Post(() =>
        {
            var results = permissions.Select(p =>
            {
                a.AskedPermissions.Add(p);
                var granted = !Device.DeniedPermissions.Contains(p);
                lock (Device.GrantedPermissions) if (granted) Device.GrantedPermissions.Add(p);
                return granted ? Permission.Granted : Permission.Denied;
            }).ToArray();
            a.OnRequestPermissionsResult(requestCode, permissions, results);
        });

        // ---- resources

        static Type FindResourceClass()
        {
            bool IsResource(Type t) => t.Name == "Resource" && t != typeof(Resource) && t.GetNestedType("Id") != null;
            return Application.Current?.GetType().Assembly.GetTypes().FirstOrDefault(IsResource) ?? AppTypes().FirstOrDefault(IsResource);
        }

        static readonly Dictionary<string, string> Kinds = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            ["id"] = "Id", ["layout"] = "Layout", ["menu"] = "Menu", ["drawable"] = "Drawable", ["string"] = "String", ["attr"] = "Attribute",
            ["color"] = "Color", ["anim"] = "Animation", ["mipmap"] = "Mipmap", ["style"] = "Style", ["xml"] = "Xml", ["bool"] = "Boolean",
            ["dimen"] = "Dimension", ["styleable"] = "Styleable",
        };

        static Dictionary<string, int> Table(string kind)
        {
            kind = Kinds.TryGetValue(kind, out var k) ? k : kind;
            lock (ResourceIds)
            {
                if (ResourceIds.TryGetValue(kind, out var table)) return table;
                table = new Dictionary<string, int>();
                var nested = ResourceClass?.GetNestedType(kind);
                if (nested != null)
                    foreach (var f in nested.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
                        table[f.Name] = (int)f.GetValue(null);
                return ResourceIds[kind] = table;
            }
        }

        /// <summary>The app's id for a resource name (exact name first, then ignoring case).</summary>
        public static int? ResourceId(string kind, string name)
        {
            var table = Table(kind);
            if (table.TryGetValue(name, out var id)) return id;
            var key = table.Keys.FirstOrDefault(n => string.Equals(n, name, StringComparison.OrdinalIgnoreCase));
            return key != null ? table[key] : (int?)null;
        }
        public static string ResourceName(string kind, int id) => Table(kind).FirstOrDefault(kv => kv.Value == id).Key;

        /// <summary>The file of a named resource in the Resources folder, whatever the case of its name.</summary>
        internal static string ResourceFile(string folder, string name)
        {
            var dir = Path.Combine(ResourcesDir, folder);
            return Directory.Exists(dir) ? Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase)) : null;
        }

        static IEnumerable<XElement> Values(string element)
        {
            var dir = Path.Combine(ResourcesDir, "values");
            return Directory.Exists(dir) ? Directory.GetFiles(dir, "*.xml").SelectMany(f => XDocument.Load(f).Root.Elements(element)) : Enumerable.Empty<XElement>();
        }
        /// <summary>The value of a flag or enum name declared for an attribute in values/attrs.xml, or null.</summary>
        internal static int? AttrFlagValue(string name) => Values("declare-styleable").Elements("attr").Elements()
            .Where(e => (string)e.Attribute("name") == name).Select(e => (int?)Convert.ToInt32((string)e.Attribute("value"), 10)).FirstOrDefault();
        internal static string StringValue(string name) => Values("string").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value;
        internal static int ColorValue(int id)
        {
            if (id == Resource.Color.Transparent) return 0;
            if (id == Resource.Color.DarkerGray) return unchecked((int)0xFFAAAAAA);
            var name = ResourceName("Color", id);
            var value = name == null ? null : Values("color").FirstOrDefault(e => (string)e.Attribute("name") == name)?.Value;
            if (value == null) throw new Content.Res.Resources.NotFoundException("Color resource ID #0x" + id.ToString("x"));
            return Graphics.Color.ParseColor(value).ToArgb();
        }
    }

    /// <summary>The device the app runs on: build, screen, network, permissions and what other apps can handle.</summary>
    public sealed class DeviceState
    {
        public int SdkInt { get; set; } = 33;
        public string Brand { get; set; } = "generic";
        public string Model { get; set; } = "Android SDK built for x86_64";
        public string Release { get; set; } = "13";
        public IList<string> SupportedAbis { get; set; } = new[] { "x86_64" };
        public float Density { get; set; } = 2.625f;
        public int WidthPixels { get; set; } = 1080;
        public int HeightPixels { get; set; } = 2340;

        /// <summary>The active network's transport, or null when the device is offline.</summary>
        public Net.TransportType? Transport { get; private set; } = Net.TransportType.Wifi;
        /// <summary>The Wi-Fi network's SSID as WifiInfo reports it (quoted), or null when no Wi-Fi is joined.</summary>
        public string WifiSsid { get; private set; } = "\"AndroidWifi\"";
        public IPAddress WifiAddress { get; private set; } = LocalAddress();
        public string NetworkOperatorName { get; set; } = "Android";
        /// <summary>The hotspot state as the platform reports it (13 = enabled, 11 = disabled).</summary>
        public int WifiApState { get; set; } = 11;
        public bool PlayServicesAvailable { get; set; } = true;
        public bool LocationEnabled { get; set; } = true;
        /// <summary>Where the device is, as its location provider reports it; null when it has no fix.</summary>
        public Xamarin.Essentials.Location Position { get; set; }

        public ISet<string> GrantedPermissions { get; } = new HashSet<string>();
        /// <summary>Permissions the user will deny when asked.</summary>
        public ISet<string> DeniedPermissions { get; } = new HashSet<string>();
        public ISet<string> InstalledPackages { get; } = new HashSet<string> { "com.android.settings" };
        /// <summary>URI schemes, MIME types and actions that some other app on the device handles.</summary>
        public ISet<string> ExternalHandlers { get; } = new HashSet<string>
        {
            "http", "https", "mailto", "tel", "application/pdf", "image/*", "text/plain", Intent.ActionSend, Intent.ActionChooser,
            Intent.ActionCreateDocument, Intent.ActionViewDownloads, Provider.Settings.ActionLocationSourceSettings,
        };
        /// <summary>Intents the app started that another app took.</summary>
        public IList<Intent> StartedIntents { get; } = new List<Intent>();
        public IDictionary<int, Notification> Notifications { get; } = new Dictionary<int, Notification>();
        public IDictionary<string, NotificationChannel> NotificationChannels { get; } = new Dictionary<string, NotificationChannel>();
        /// <summary>Files the user will pick in the media and file pickers, in order.</summary>
        public Queue<string> FilesToPick { get; } = new Queue<string>();

        internal readonly List<Net.ConnectivityManager.NetworkCallback> NetworkCallbacks = new List<Net.ConnectivityManager.NetworkCallback>();
        internal Net.Network ActiveNetwork { get; private set; } = new Net.Network();

        static IPAddress LocalAddress() =>
            NetworkInterface.GetAllNetworkInterfaces().Where(n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(n => n.GetIPProperties().UnicastAddresses).Select(u => u.Address).FirstOrDefault(a => a.AddressFamily == AddressFamily.InterNetwork) ?? IPAddress.Loopback;

        /// <summary>Joins a Wi-Fi network with the given SSID (as reported, quotes included) and address.</summary>
        public void JoinWifi(string ssid, IPAddress address) { WifiSsid = ssid; WifiAddress = address; SwitchNetwork(Net.TransportType.Wifi); }
        /// <summary>Moves to the cellular network, leaving Wi-Fi unless keepWifi.</summary>
        public void UseCellular(bool keepWifi = false) { if (!keepWifi) { WifiSsid = null; WifiAddress = null; } SwitchNetwork(Net.TransportType.Cellular); }
        public void GoOffline() { WifiSsid = null; WifiAddress = null; SwitchNetwork(null); }

        void SwitchNetwork(Net.TransportType? transport)
        {
            var old = ActiveNetwork;
            Transport = transport;
            ActiveNetwork = transport == null ? null : new Net.Network();
            Net.ConnectivityManager.NetworkCallback[] callbacks;
            lock (NetworkCallbacks) callbacks = NetworkCallbacks.ToArray();
            foreach (var c in callbacks) Net.ConnectivityManager.Notify(c, old, ActiveNetwork);
        }

        internal bool CanHandle(Intent intent)
        {
            if (intent.ClassName != null) return InstalledPackages.Contains(intent.Package);
            lock (ExternalHandlers)
                return (intent.Action != null && intent.Action != Intent.ActionView && ExternalHandlers.Contains(intent.Action))
                    || (intent.Data?.Scheme != null && ExternalHandlers.Contains(intent.Data.Scheme))
                    || (intent.Type != null && (ExternalHandlers.Contains(intent.Type) || ExternalHandlers.Contains(intent.Type.Split('/')[0] + "/*")));
        }

        readonly Dictionary<string, Java.Lang.Object> _services = new Dictionary<string, Java.Lang.Object>();
        internal Java.Lang.Object GetService(string name)
        {
            lock (_services)
            {
                if (_services.TryGetValue(name, out var s)) return s;
                s = name switch
                {
                    Context.ConnectivityService => new Net.ConnectivityManager(this),
                    Context.WifiService => new Net.Wifi.WifiManager(this),
                    Context.TelephonyService => new Telephony.TelephonyManager(this),
                    Context.LocationService => new Locations.LocationManager(this),
                    Context.NotificationService => new NotificationManager(),
                    Context.InputMethodService => new Views.InputMethods.InputMethodManager(),
                    _ => null,
                };
                if (s != null) _services[name] = s;
                return s;
            }
        }
    }
}
