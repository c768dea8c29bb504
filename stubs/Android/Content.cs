// Stands in for the Android host: Android.Content (Context, Intent, SharedPreferences, receivers),
// Android.Content.PM and Android.Content.Res.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.App;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Util;

namespace Android.Content
{
    public enum FileCreationMode { Private = 0, Append = 32768 }
    [Flags]
    public enum ActivityFlags
    {
        GrantReadUriPermission = 1, GrantWriteUriPermission = 2, NoHistory = 0x40000000, SingleTop = 0x20000000,
        NewTask = 0x10000000, ClearTop = 0x4000000, ClearTask = 0x8000, ReorderToFront = 0x20000,
    }

    public class ActivityNotFoundException : Java.Lang.RuntimeException { public ActivityNotFoundException(string message) : base(message) { } }

    public interface IDialogInterface { void Cancel(); void Dismiss(); }
    public class DialogClickEventArgs : EventArgs { public DialogClickEventArgs(int which) { Which = which; } public int Which { get; } }

    /// <summary>The app's view of the device: services, storage, preferences and activity starts.</summary>
    public class Context : Java.Lang.Object
    {
        public const string ConnectivityService = "connectivity", InputMethodService = "input_method", LocationService = "location",
            NotificationService = "notification", TelephonyService = "phone", WifiService = "wifi";

        public virtual Context ApplicationContext => Application.Context;
        public virtual AssetManager Assets => AssetManager.Instance;
        public virtual Java.IO.File CacheDir => Dir("cache");
        public virtual ContentResolver ContentResolver => ContentResolver.Instance;
        public virtual PackageManager PackageManager => PackageManager.Instance;
        public virtual string PackageName => AndroidHost.PackageName;
        public virtual Resources Resources => Resources.Instance;
        public virtual Resources.Theme Theme => Resources.Instance.AppTheme;

        static Java.IO.File Dir(string name)
        {
            var path = Path.Combine(AndroidHost.DataDir, name);
            Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }

        public virtual ISharedPreferences GetSharedPreferences(string name, FileCreationMode mode) => SharedPreferences.Open(name);

        public virtual Java.Lang.Object GetSystemService(string name) => AndroidHost.Device.GetService(name);

        public virtual void StartActivity(Intent intent) => AndroidHost.StartActivity(this, intent, -1);

        public TypedArray ObtainStyledAttributes(IAttributeSet set, int[] attrs, int defStyleAttr, int defStyleRes) => new TypedArray(set, attrs);

        public virtual void UnregisterReceiver(BroadcastReceiver receiver)
        {
            throw new Java.Lang.IllegalArgumentException("Receiver not registered: " + receiver);
        }
    }

    public class ContextWrapper : Context
    {
        public ContextWrapper() { }
        public ContextWrapper(Context baseContext) { BaseContext = baseContext; }
        public ContextWrapper(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }
        public Context BaseContext { get; internal set; }
    }

    public abstract class BroadcastReceiver : Java.Lang.Object
    {
        protected BroadcastReceiver() { }
        public abstract void OnReceive(Context context, Intent intent);
    }
    [AttributeUsage(AttributeTargets.Class)] public sealed class BroadcastReceiverAttribute : Attribute { public bool Enabled { get; set; } public bool Exported { get; set; } }

    public class Intent : Java.Lang.Object
    {
        public const string ActionCreateDocument = "android.intent.action.CREATE_DOCUMENT", ActionSend = "android.intent.action.SEND",
            ActionView = "android.intent.action.VIEW", ActionViewDownloads = "android.intent.action.VIEW_DOWNLOADS", ActionChooser = "android.intent.action.CHOOSER",
            ActionMain = "android.intent.action.MAIN",
            CategoryBrowsable = "android.intent.category.BROWSABLE", CategoryDefault = "android.intent.category.DEFAULT", CategoryOpenable = "android.intent.category.OPENABLE",
            ExtraStream = "android.intent.extra.STREAM", ExtraSubject = "android.intent.extra.SUBJECT", ExtraTitle = "android.intent.extra.TITLE",
            ExtraIntent = "android.intent.extra.INTENT";

        readonly Bundle _extras = new Bundle();
        public Intent() { }
        public Intent(string action) { Action = action; }
        public Intent(string action, Net.Uri uri) { Action = action; Data = uri; }
        public Intent(Context packageContext, Type type) { ComponentType = type; }

        /// <summary>The activity class the intent names, when it names one of the app's.</summary>
        public Type ComponentType { get; private set; }
        public string ClassName { get; private set; }
        public string Package { get; private set; }
        public string Action { get; private set; }
        public Net.Uri Data { get; private set; }
        public string Type { get; private set; }
        public ActivityFlags Flags { get; private set; }
        public ICollection<string> Categories { get; } = new List<string>();
        public Bundle Extras => _extras.Values.Count == 0 ? null : new Bundle(_extras);

        public Intent SetAction(string action) { Action = action; return this; }
        public Intent SetType(string type) { Type = type; Data = null; return this; }
        public Intent SetDataAndType(Net.Uri data, string type) { Data = data; Type = type; return this; }
        public Intent SetFlags(ActivityFlags flags) { Flags = flags; return this; }
        public Intent AddFlags(ActivityFlags flags) { Flags |= flags; return this; }
        public Intent AddCategory(string category) { Categories.Add(category); return this; }
        public Intent SetClassName(string packageName, string className)
        {
            Package = packageName; ClassName = className;
            ComponentType = AndroidHost.FindActivityType(className);
            return this;
        }

        public Intent PutExtra(string name, string value) { _extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, int value) { _extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, IParcelable value) { _extras.Values[name] = value; return this; }
        public Intent PutExtra(string name, Java.Lang.Object value) { _extras.Values[name] = value; return this; }
        public void RemoveExtra(string name) => _extras.Values.Remove(name);
        public string GetStringExtra(string name) => _extras.Get(name) as string;
        public int GetIntExtra(string name, int defaultValue) => _extras.Get(name) is int i ? i : defaultValue;

        public static Intent CreateChooser(Intent target, string title) => new Intent(ActionChooser).PutExtra(ExtraIntent, target).PutExtra(ExtraTitle, title);

        public override string ToString() => $"Intent {{ act={Action} dat={Data} typ={Type} cmp={ComponentType?.FullName ?? ClassName} flg={Flags} }}";
    }

    public interface ISharedPreferencesOnSharedPreferenceChangeListener { void OnSharedPreferenceChanged(ISharedPreferences sharedPreferences, string key); }

    public interface ISharedPreferences : IDisposable
    {
        IDictionary<string, object> All { get; }
        bool Contains(string key);
        ISharedPreferencesEditor Edit();
        bool GetBoolean(string key, bool defValue);
        float GetFloat(string key, float defValue);
        int GetInt(string key, int defValue);
        long GetLong(string key, long defValue);
        string GetString(string key, string defValue);
        ICollection<string> GetStringSet(string key, ICollection<string> defValues);
        void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
        void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener);
    }

    public interface ISharedPreferencesEditor : IDisposable
    {
        void Apply();
        ISharedPreferencesEditor Clear();
        bool Commit();
        ISharedPreferencesEditor PutBoolean(string key, bool value);
        ISharedPreferencesEditor PutFloat(string key, float value);
        ISharedPreferencesEditor PutInt(string key, int value);
        ISharedPreferencesEditor PutLong(string key, long value);
        ISharedPreferencesEditor PutString(string key, string value);
        ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values);
        ISharedPreferencesEditor Remove(string key);
    }

    /// <summary>Preferences kept in shared_prefs/NAME.xml under the app's data folder, in Android's own file format.</summary>
    internal sealed class SharedPreferences : Java.Lang.Object, ISharedPreferences
    {
        static readonly Dictionary<string, SharedPreferences> Opened = new Dictionary<string, SharedPreferences>();
        readonly string _file;
        readonly Dictionary<string, object> _map = new Dictionary<string, object>();
        readonly List<ISharedPreferencesOnSharedPreferenceChangeListener> _listeners = new List<ISharedPreferencesOnSharedPreferenceChangeListener>();

        internal static SharedPreferences Open(string name)
        {
            var file = Path.Combine(AndroidHost.DataDir, "shared_prefs", name + ".xml");
            lock (Opened)
            {
                if (!Opened.TryGetValue(file, out var prefs)) Opened[file] = prefs = new SharedPreferences(file);
                return prefs;
            }
        }

        SharedPreferences(string file)
        {
            _file = file;
            if (!File.Exists(file)) return;
            foreach (var e in XDocument.Load(file).Root.Elements())
            {
                string key = (string)e.Attribute("name"), v = (string)e.Attribute("value");
                _map[key] = e.Name.LocalName switch
                {
                    "boolean" => bool.Parse(v), "int" => int.Parse(v, CultureInfo.InvariantCulture), "long" => long.Parse(v, CultureInfo.InvariantCulture),
                    "float" => float.Parse(v, CultureInfo.InvariantCulture), "set" => e.Elements().Select(s => s.Value).ToList(), _ => e.Value,
                };
            }
        }

        object Get(string key) { lock (_map) return _map.TryGetValue(key, out var v) ? v : null; }
        public IDictionary<string, object> All { get { lock (_map) return new Dictionary<string, object>(_map); } }
        public bool Contains(string key) { lock (_map) return _map.ContainsKey(key); }
        public bool GetBoolean(string key, bool defValue) => Get(key) is bool v ? v : defValue;
        public float GetFloat(string key, float defValue) => Get(key) is float v ? v : defValue;
        public int GetInt(string key, int defValue) => Get(key) is int v ? v : defValue;
        public long GetLong(string key, long defValue) => Get(key) is long v ? v : defValue;
        public string GetString(string key, string defValue) => Get(key) is string v ? v : defValue;
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues) => Get(key) is List<string> v ? new List<string>(v) : defValues;
        public ISharedPreferencesEditor Edit() => new Editor(this);
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (_listeners) _listeners.Add(listener); }
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener) { lock (_listeners) _listeners.Remove(listener); }

        void Apply(Dictionary<string, object> changes, bool clear)
        {
            var changed = new List<string>();
            lock (_map)
            {
                if (clear) { changed.AddRange(_map.Keys); _map.Clear(); }
                foreach (var kv in changes)
                {
                    if (kv.Value == null) _map.Remove(kv.Key); else _map[kv.Key] = kv.Value;
                    changed.Add(kv.Key);
                }
                Directory.CreateDirectory(Path.GetDirectoryName(_file));
                var root = new XElement("map", _map.Select(kv => kv.Value switch
                {
                    string s => new XElement("string", new XAttribute("name", kv.Key), s),
                    List<string> set => new XElement("set", new XAttribute("name", kv.Key), set.Select(s => new XElement("string", s))),
                    bool b => new XElement("boolean", new XAttribute("name", kv.Key), new XAttribute("value", b ? "true" : "false")),
                    _ => new XElement(kv.Value is int ? "int" : kv.Value is long ? "long" : "float", new XAttribute("name", kv.Key),
                        new XAttribute("value", Convert.ToString(kv.Value, CultureInfo.InvariantCulture))),
                }));
                new XDocument(root).Save(_file);
            }
            ISharedPreferencesOnSharedPreferenceChangeListener[] listeners;
            lock (_listeners) listeners = _listeners.ToArray();
            foreach (var key in changed.Distinct()) foreach (var l in listeners) l.OnSharedPreferenceChanged(this, key);
        }

        sealed class Editor : Java.Lang.Object, ISharedPreferencesEditor
        {
            readonly SharedPreferences _prefs;
            readonly Dictionary<string, object> _changes = new Dictionary<string, object>();
            bool _clear;
            public Editor(SharedPreferences prefs) { _prefs = prefs; }
            ISharedPreferencesEditor Put(string key, object value) { _changes[key] = value; return this; }
            public void Apply() => Commit();
            public bool Commit() { _prefs.Apply(_changes, _clear); _changes.Clear(); _clear = false; return true; }
            public ISharedPreferencesEditor Clear() { _clear = true; return this; }
            public ISharedPreferencesEditor PutBoolean(string key, bool value) => Put(key, value);
            public ISharedPreferencesEditor PutFloat(string key, float value) => Put(key, value);
            public ISharedPreferencesEditor PutInt(string key, int value) => Put(key, value);
            public ISharedPreferencesEditor PutLong(string key, long value) => Put(key, value);
            public ISharedPreferencesEditor PutString(string key, string value) => Put(key, value);
            public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values) => Put(key, values?.ToList());
            public ISharedPreferencesEditor Remove(string key) => Put(key, null);
        }
    }

    /// <summary>Resolves file:// and this app's content:// addresses to files.</summary>
    public class ContentResolver : Java.Lang.Object
    {
        internal static readonly ContentResolver Instance = new ContentResolver();
        internal static readonly Dictionary<string, string> ContentFiles = new Dictionary<string, string>();

        internal static string FilePath(Net.Uri uri)
        {
            lock (ContentFiles) if (ContentFiles.TryGetValue(uri.ToString(), out var path)) return path;
            return uri.Scheme == "file" ? uri.Path : throw new Java.IO.FileNotFoundException("No content provider: " + uri);
        }

        public string GetType(Net.Uri uri)
        {
            var ext = Path.GetExtension(FilePath(uri)).ToLowerInvariant();
            return ext switch
            {
                ".pdf" => "application/pdf", ".jpg" or ".jpeg" => "image/jpeg", ".png" => "image/png", ".txt" or ".log" => "text/plain",
                ".json" => "application/json", ".zip" => "application/zip", ".html" or ".htm" => "text/html", _ => "application/octet-stream",
            };
        }

        public Stream OpenOutputStream(Net.Uri uri)
        {
            var path = FilePath(uri);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            return File.Create(path);
        }
    }
}

namespace Android.Content.PM
{
    public enum Permission { Denied = -1, Granted = 0 }
    [Flags] public enum ConfigChanges { Orientation = 0x80, KeyboardHidden = 0x20, ScreenLayout = 0x100, ScreenSize = 0x400, Locale = 0x4, Keyboard = 0x10 }
    public enum LaunchMode { Multiple = 0, SingleTop = 1, SingleTask = 2, SingleInstance = 3 }
    public class PackageInfo : Java.Lang.Object { public string VersionName { get; internal set; } public string PackageName { get; internal set; } }
    public class PackageManager : Java.Lang.Object
    {
        internal static readonly PackageManager Instance = new PackageManager();
        public class NameNotFoundException : Java.Lang.Exception { public NameNotFoundException(string name) : base(name) { } }
        public PackageInfo GetPackageInfo(string packageName, int flags) =>
            packageName == AndroidHost.PackageName ? new PackageInfo { PackageName = packageName, VersionName = AndroidHost.VersionName }
            : AndroidHost.Device.InstalledPackages.Contains(packageName) ? new PackageInfo { PackageName = packageName } : throw new NameNotFoundException(packageName);
    }
}

namespace Android.Content.Res
{
    public class AssetManager : Java.Lang.Object
    {
        internal static readonly AssetManager Instance = new AssetManager();
        /// <summary>Opens a file the app ships in its assets folder.</summary>
        public Stream Open(string fileName)
        {
            var path = Path.Combine(AndroidHost.AssetsDir, fileName);
            return File.Exists(path) ? File.OpenRead(path) : throw new Java.IO.FileNotFoundException(fileName);
        }
        public string[] List(string path) { var dir = Path.Combine(AndroidHost.AssetsDir, path); return Directory.Exists(dir) ? Directory.GetFileSystemEntries(dir).Select(Path.GetFileName).ToArray() : new string[0]; }
    }

    public class Configuration : Java.Lang.Object
    {
        public Java.Util.Locale Locale { get; set; }
        public LocaleList Locales => new LocaleList(new[] { Locale });
        public void SetLocale(Java.Util.Locale locale) => Locale = locale;
    }

    public class Resources : Java.Lang.Object
    {
        internal static readonly Resources Instance = new Resources();
        public class NotFoundException : Java.Lang.RuntimeException { public NotFoundException(string message) : base(message) { } }
        public sealed class Theme : Java.Lang.Object
        {
            /// <summary>The theme's value of an attribute; the app bar height (actionBarSize, 56dp) is the one the platform theme gives here.</summary>
            public bool ResolveAttribute(int resid, Util.TypedValue outValue, bool resolveRefs)
            {
                if (AndroidHost.ResourceName("Attribute", resid) != "actionBarSize") return false;
                outValue.Data = 56;
                return true;
            }
        }
        internal readonly Theme AppTheme = new Theme();
        public Configuration Configuration { get; } = new Configuration { Locale = new Java.Util.Locale(CultureInfo.CurrentCulture.TwoLetterISOLanguageName) };
        public DisplayMetrics DisplayMetrics => new DisplayMetrics { Density = AndroidHost.Device.Density, WidthPixels = AndroidHost.Device.WidthPixels, HeightPixels = AndroidHost.Device.HeightPixels };
        public void UpdateConfiguration(Configuration config, DisplayMetrics metrics) { }

        /// <summary>The id of a named resource of the app's Resource class, or 0.</summary>
        public int GetIdentifier(string name, string defType, string defPackage) => AndroidHost.ResourceId(defType, name) ?? 0;

        public string GetString(int id)
        {
            var name = AndroidHost.ResourceName("String", id) ?? throw new NotFoundException("String resource ID #0x" + id.ToString("x"));
            return AndroidHost.StringValue(name) ?? throw new NotFoundException("String resource " + name);
        }
        public int GetColor(int id, Theme theme) => AndroidHost.ColorValue(id);
    }

    /// <summary>The values a layout gave for a styleable's attributes, looked up by the attribute ids in the app's Resource class.</summary>
    public class TypedArray : Java.Lang.Object
    {
        readonly string[] _values;
        internal TypedArray(IAttributeSet set, int[] attrs)
        {
            _values = attrs.Select(a => AndroidHost.ResourceName("Attribute", a) is string n && set != null ? set.GetAttributeValue(null, n) : null).ToArray();
        }
        public string GetString(int index) => index < _values.Length ? _values[index] : null;
        public int GetInt(int index, int defValue)
        {
            var v = GetString(index);
            if (v == null) return defValue;
            if (v.StartsWith("0x")) return Convert.ToInt32(v.Substring(2), 16);
            if (int.TryParse(v, NumberStyles.Integer, CultureInfo.InvariantCulture, out var i)) return i;
            // Flag names, as in "NonEmpty|Numeric", are or-ed together from their declared values.
            var flags = v.Split('|').Select(f => AndroidHost.AttrFlagValue(f.Trim())).ToArray();
            return flags.All(f => f.HasValue) ? flags.Aggregate(0, (all, f) => all | f.Value) : defValue;
        }
        public void Recycle() { }
    }
}
