/*
 * Maps page keys to activity types and moves between pages by starting the mapped activity from
 * the current one. The parameter object is not placed in the Intent. NavigateTo stores it in a
 * dictionary under a new GUID and puts only that GUID in the intent; the target activity then
 * takes it out once with GetAndRemoveParameter. Configure must run for a key before NavigateTo can
 * use it, and each dictionary is locked while it is changed.
 */
using Android.App;
using Android.Content;
using GalaSoft.MvvmLight.Views;
using rCloud.Common;
using rCloud.Services;
using PrivoMex;
using System;
using System.Collections.Generic;
using System.Linq;

using MvvmLightAppCompat.Views;

namespace rCloudMobile.Droid.Services
{
    public class DroidNavigationService : MvvmLightAppCompat.Views.INavigationService, IRcloudNavigationService, GalaSoft.MvvmLight.Views.INavigationService
    {
        /// <summary>
        /// Returned for a page whose activity type matches no configured key.
        /// </summary>
        public const string RootPageKey = "-- ROOT --";
        private const string ParameterKeyName = "ParameterKey";
        /// <summary>
        /// Starts the target in a new task and clears the old one, so the target becomes the only
        /// page in the history.
        /// </summary>
        private const ActivityFlags ClearTaskFlags = ActivityFlags.NewTask | ActivityFlags.ClearTask;

        private readonly IDebugLogger _logger;

        public AppCompatActivityBase CurrentActivity => AppCompatActivityBase.CurrentActivity;

        private readonly Dictionary<string, Type> _pagesByKey = new Dictionary<string, Type>();
        private readonly Dictionary<string, object> _parametersByKey = new Dictionary<string, object>();

        public DroidNavigationService(IDebugLogger logger)
        {
            _logger = logger;
        }

        public string PreviousPageKey
        {
            get
            {

                // Reverse lookup from activity type to key. When nothing matches, FirstOrDefault
                // yields a default pair whose Key is null, so RootPageKey is returned. When two
                // keys map to the same type, the first one enumerated wins.
                return (App.PreviousActivityType == null)
                    ? RootPageKey
                    : _pagesByKey.FirstOrDefault(k => k.Value == App.PreviousActivityType).Key ?? RootPageKey;
            }
        }

        public string CurrentPageKey
        {
            get
            {
                // Requires a current activity; its runtime type is matched against the configured
                // types.
                var currentType = CurrentActivity.GetType();
                return _pagesByKey
                           .FirstOrDefault(k => k.Value == currentType)
                           .Key ?? RootPageKey;
            }
        }

        public void Configure(string key, Type activityType)
        {
            lock (_pagesByKey)
            {
                // Configuring an existing key replaces its activity type.
                if (_pagesByKey.ContainsKey(key))
                {
                    _pagesByKey[key] = activityType;
                }
                else
                {
                    _pagesByKey.Add(key, activityType);
                }
            }
        }

        public object GetAndRemoveParameter(Intent intent)
        {
            if (intent == null)
            {
                throw new ArgumentNullException("intent", "This method must be called with a valid Activity intent");
            }

            var key = intent.GetStringExtra(ParameterKeyName);
            // Removed from the intent, so a second call on the same intent finds no key and
            // returns null.
            intent.RemoveExtra(ParameterKeyName);

            if (string.IsNullOrEmpty(key))
            {
                return null;
            }

            lock (_parametersByKey)
            {
                // Each stored parameter is handed out once and then deleted.
                if (_parametersByKey.ContainsKey(key))
                {
                    var val = _parametersByKey[key];
                    _parametersByKey.Remove(key);
                    return val;
                }
            }

            return null;
        }

        public T GetAndRemoveParameter<T>(Intent intent)
        {
            // A missing parameter is null; for a value type T, casting that null throws.
            return (T)GetAndRemoveParameter(intent);
        }

        public void GoBack()
        {
            AppCompatActivityBase.GoBack();
        }

        public void NavigateTo(string pageKey)
        {
            NavigateTo(pageKey, null);
        }

        public void NavigateTo(string pageKey, object parameter)
        {
            if (AppCompatActivityBase.CurrentActivity == null)
            {
                throw new InvalidOperationException("No CurrentActivity found");
            }

            _logger.LogDebugMessage($"DroidNavigationService.NavigateTo(pageKey:{pageKey}, {parameter?.ToString() ?? "null"})");

            lock (_pagesByKey)
            {
                if (!_pagesByKey.ContainsKey(pageKey))
                {
                    throw new ArgumentException(string.Format("No such page: {0}. Did you forget to call NavigationService.Configure?", pageKey), "pageKey");
                }

                var intent = new Intent(AppCompatActivityBase.CurrentActivity, _pagesByKey[pageKey]);
                if (parameter != null)
                {
                    lock (_parametersByKey)
                    {
                        var guid = Guid.NewGuid().ToString();
                        // A NavigationParameter is unwrapped: its flags go on the intent and its
                        // Content is stored. Any other object is stored as it is, and so is a
                        // NavigationParameter whose Content is null.
                        var flags = (parameter as NavigationParameter)?.Flags;
                        var content = (parameter as NavigationParameter)?.Content ?? parameter;
                        _parametersByKey.Add(guid, content);
                        intent.PutExtra(ParameterKeyName, guid);
                        if (flags.HasValue)
                        {
                            intent.SetFlags(flags.Value);
                        }
                    }
                }
                AppCompatActivityBase.CurrentActivity.StartActivity(intent);
                // Records the target page key on the base activity after the activity start is
                // requested.
                AppCompatActivityBase.NextPageKey = pageKey;
            }
        }


        string IRcloudNavigationService.RootPageKey => RootPageKey;

        public void NavigateToMainPage(MainPageSyncArgs syncArgs = null)
        {
            // A null syncArgs gives null content, so NavigateTo stores the NavigationParameter
            // itself. The clear-task flags are set either way, because a parameter object is
            // always created.
            var parameter = CreateParameter(syncArgs?.Serialize(), true);
            NavigateTo("Main", parameter);
        }
        
        private NavigationParameter CreateParameter<T>(T parameter, bool clearHistory)
        {
            // Without clearHistory the flags are 0. Because the value is still present, NavigateTo
            // calls SetFlags(0), which leaves the intent with no flags.
            var flags = clearHistory ? ClearTaskFlags : default(ActivityFlags);
            return new NavigationParameter(parameter, flags);
        } 
    }
}
