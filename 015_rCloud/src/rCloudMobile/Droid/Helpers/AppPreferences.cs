/*
 * Wraps the app's private shared-preferences file named "AppPreferences" behind both the reader
 * and editor interfaces, so one object can read values and also stage and save changes. Reads go
 * through _sharedPrefs, which asks the context for the file on every access. Put, Remove, Clear,
 * Apply and Commit all use one editor, which is created on the first such call and reused
 * afterwards. SysProp, also here, reaches the platform's system-properties class through Java
 * reflection to read and set properties by name.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Java.Lang;
using Java.Lang.Reflect;


namespace rCloudMobile.Droid.Helpers
{
    /// <summary>
    /// A wrapper class around <see cref="ISharedPreferences"/> which allows us to more easily work with the
    /// stored app preferences.
    /// </summary>
    public class AppPreferences : Java.Lang.Object, ISharedPreferences, ISharedPreferencesEditor
    {
        /// <summary>
        /// Key names for entries stored in this preferences file.
        /// </summary>
        internal static class Keys
        {
            internal const string HideEquipmentWarning = "hide_equipment_warning";
            internal const string HideLocationDisabledWarning = "hide_location_warning";
            internal const string ErrorReport = "error_report";
        }

        /// <summary>
        /// Must stay usable for the life of the wrapper, because every read and every first write
        /// calls GetSharedPreferences on it.
        /// </summary>
        Android.Content.Context _context;

        ISharedPreferences _sharedPrefs => _context.GetSharedPreferences("AppPreferences", FileCreationMode.Private);

        /// <summary>
        /// Null until the first write call; after that it holds the single shared editor.
        /// </summary>
        ISharedPreferencesEditor _editor;

        /// <summary>
        /// The one editor that the Put, Remove and Clear calls on this wrapper fill and that its
        /// Apply and Commit save.
        /// </summary>
        ISharedPreferencesEditor _sharedPrefsEditor => _editor ?? (_editor = _sharedPrefs.Edit());

        /// <inheritdoc />
        public IDictionary<string, object> All => _sharedPrefs.All;

        /// <summary>
        /// Creates a new instance of the <see cref="AppPreferences"/> class.
        /// </summary>
        /// <param name="context">Context.</param>
        public AppPreferences(Android.Content.Context context)
        {
            _context = context;
        }

        /// <inheritdoc />
        public bool Contains(string key)
        {
            // Checks the key against the full map that All returns.
            return _sharedPrefs.All.ContainsKey(key);
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor Edit()
        {
            // Returns a new editor, separate from the wrapper's own. Changes made on it are saved
            // only by its own Apply or Commit, not by this wrapper's.
            return _sharedPrefs.Edit();
        }

        /// <inheritdoc />
        public bool GetBoolean(string key, bool defValue)
        {
            return _sharedPrefs.GetBoolean(key, defValue);
        }

        /// <inheritdoc />
        public float GetFloat(string key, float defValue)
        {
            return _sharedPrefs.GetFloat(key, defValue);
        }

        /// <inheritdoc />
        public int GetInt(string key, int defValue)
        {
            return _sharedPrefs.GetInt(key, defValue);
        }

        /// <inheritdoc />
        public long GetLong(string key, long defValue)
        {
            return _sharedPrefs.GetLong(key, defValue);
        }

        /// <inheritdoc />
        public string GetString(string key, string defValue)
        {
            return _sharedPrefs.GetString(key, defValue);
        }

        /// <inheritdoc />
        public ICollection<string> GetStringSet(string key, ICollection<string> defValues)
        {
            return _sharedPrefs.GetStringSet(key, defValues);
        }
        
        /// <inheritdoc />
        public void RegisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            _sharedPrefs.RegisterOnSharedPreferenceChangeListener(listener);
        }

        /// <inheritdoc />
        public void UnregisterOnSharedPreferenceChangeListener(ISharedPreferencesOnSharedPreferenceChangeListener listener)
        {
            _sharedPrefs.UnregisterOnSharedPreferenceChangeListener(listener);
        }

        /// <inheritdoc />
        public void Apply()
        {
            // Saves the shared editor's changes in the background; Commit saves them synchronously
            // and reports success. The editor is kept, so later Put calls stage on it again.
            _sharedPrefsEditor.Apply();
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor Clear()
        {
            // On Android, a Clear staged on an editor takes effect before that editor's Puts when
            // it is saved, whatever order they were called in.
            return _sharedPrefsEditor.Clear();
        }

        /// <inheritdoc />
        public bool Commit()
        {
            return _sharedPrefsEditor.Commit();
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor PutBoolean(string key, bool value)
        {
            // Returns the underlying shared editor, so calls chained on the result stage on the
            // same editor that Apply and Commit save.
            return _sharedPrefsEditor.PutBoolean(key, value);
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor PutFloat(string key, float value)
        {
            return _sharedPrefsEditor.PutFloat(key, value);
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor PutInt(string key, int value)
        {
            return _sharedPrefsEditor.PutInt(key, value);
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor PutLong(string key, long value)
        {
            return _sharedPrefsEditor.PutLong(key, value);
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor PutString(string key, string value)
        {
            return _sharedPrefsEditor.PutString(key, value);
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor PutStringSet(string key, ICollection<string> values)
        {
            return _sharedPrefsEditor.PutStringSet(key, values);
        }

        /// <inheritdoc />
        public ISharedPreferencesEditor Remove(string key)
        {
            return _sharedPrefsEditor.Remove(key);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            _sharedPrefs.Dispose();
        }
    }

    /// <summary>
    /// Looks up android.os.SystemProperties by reflection the first time a property is read or set.
    /// If the class or method cannot be found, the error appears on that first use.
    /// </summary>
    public static class SysProp
    {
        static Lazy<Class> _class = new Lazy<Class>(() => Class.ForName("android.os.SystemProperties"));
        /// <summary>
        /// Looks up the static set(String, String) overload; get is looked up with a single String
        /// parameter.
        /// </summary>
        static readonly Lazy<Java.Lang.Reflect.Method> _SetMethod = new Lazy<Method>(() =>
            _class.Value.GetDeclaredMethod("set", Class.FromType(typeof(Java.Lang.String)), Class.FromType(typeof(Java.Lang.String))));
        static Java.Lang.Reflect.Method SetMethod => _SetMethod.Value;

        static readonly Lazy<Java.Lang.Reflect.Method> _GetMethod = new Lazy<Method>(() =>
            _class.Value.GetDeclaredMethod("get", Class.FromType(typeof(Java.Lang.String))));
        static Java.Lang.Reflect.Method GetMethod => _GetMethod.Value;

        public static string GetProp(string PropertyName)
        {
            // A null target is passed because the method is static, and the returned value is
            // turned into a .NET string.
            return GetMethod.Invoke(null, new Java.Lang.String(PropertyName)).ToString();
        }
        public static string SetProp(string PropertyName, string PropertyValue)
        {
            // The platform set method returns void, so Invoke yields null and this returns null
            // after the set has run.
            return SetMethod.Invoke(null, new Java.Lang.String(PropertyName), new Java.Lang.String(PropertyValue))?.ToString();
        }
    }
}
