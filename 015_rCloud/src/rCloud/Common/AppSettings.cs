using System;
using System.Linq;
using Xamarin.Essentials;

namespace rCloud.Common
{
    public static class AppSettings
    {
        /// <summary>
        /// Each default is used both as the fallback when a key has never been written and as the
        /// value Reset writes back, so changing one changes both.
        /// </summary>
        private static readonly bool _rememberLoginDefault = true;
        private static readonly string _userAccountIdDefault = string.Empty;
        private static readonly string _currentPageKeyDefault = string.Empty;
        private static readonly string _mobileServiceUrlDefault = string.Empty;
        /// <summary>
        /// A value of -1 for zoom and centre means no saved map view yet; callers should treat it
        /// as unset rather than as a real coordinate.
        /// </summary>
        private static readonly double _mapViewZoomLevelDefault = -1;
        private static readonly double _mapViewCenterLatDefault = -1;
        private static readonly double _mapViewCenterLonDefault = -1;
        private static readonly string _initialSyncCompletedForUsersDefault = string.Empty;
        private static readonly bool _includePhotosInReportDefault = true;
        private static readonly int _resultsDecimalPrecisionDefault = 2;

        /// <summary>
        /// Gets/sets whether the user has checked the Remember Login option
        /// </summary>
        public static bool RememberLogin
        {
            get => Preferences.Get(nameof(RememberLogin), _rememberLoginDefault);
            set => Preferences.Set(nameof(RememberLogin), value);
        }

        /// <summary>
        /// Gets/sets the last UserAccountId that logged in. Can use this to determine whether to run initial syncs e.g. building lists
        /// </summary>
        public static string UserAccountId
        {
            get => Preferences.Get(nameof(UserAccountId), _userAccountIdDefault);
            set => Preferences.Set(nameof(UserAccountId), value);
        }

        /// <summary>
        /// Gets/sets the most recent page the member was viewing. Used upon restart to display the page the user was working on.
        /// </summary>
        public static string CurrentPageKey
        {
            get => Preferences.Get(nameof(CurrentPageKey), _currentPageKeyDefault);
            set => Preferences.Set(nameof(CurrentPageKey), value);
        }

        /// <summary>
        /// Gets/sets the URL of the MobileService to service client requests. This is set on the Login screen and is here for testers and non-standard users that need to access the updated service as they are set up.
        /// </summary>
        public static string MobileServiceUrl
        {
            get => Preferences.Get(nameof(MobileServiceUrl), _mobileServiceUrlDefault);
            set => Preferences.Set(nameof(MobileServiceUrl), value);
        }

        /// <summary>
        /// Gets/sets the zoom level of the map
        /// </summary>
        public static double MapViewZoomLevel
        {
            get => Preferences.Get(nameof(MapViewZoomLevel), _mapViewZoomLevelDefault);
            set => Preferences.Set(nameof(MapViewZoomLevel), value);
        }

        /// <summary>
        /// Gets/sets the center lat of the map
        /// </summary>
        public static double MapViewCenterLat
        {
            get => Preferences.Get(nameof(MapViewCenterLat), _mapViewCenterLatDefault);
            set => Preferences.Set(nameof(MapViewCenterLat), value);
        }

        /// <summary>
        /// Gets/sets the center lon of the map
        /// </summary>
        public static double MapViewCenterLon
        {
            get => Preferences.Get(nameof(MapViewCenterLon), _mapViewCenterLonDefault);
            set => Preferences.Set(nameof(MapViewCenterLon), value);
        }

        /// <summary>
        /// Gets/sets the UserAccountIds that have done an initial Building/Job sync. This is used to track accounts that are not the last one to login (usually admin demo/testing accounts) to pull down their initial lists.
        /// e.g. 1;2;12;
        /// </summary>
        public static string InitialSyncCompletedForUsers
        {
            get => Preferences.Get(nameof(InitialSyncCompletedForUsers), _initialSyncCompletedForUsersDefault);
            set => Preferences.Set(nameof(InitialSyncCompletedForUsers), value);
        }

        /// <summary>
        /// Gets/sets whether to include photos in final report.
        /// </summary>
        public static bool IncludePhotosInReport
        {
            get => Preferences.Get(nameof(IncludePhotosInReport), _includePhotosInReportDefault);
            set => Preferences.Set(nameof(IncludePhotosInReport), value);
        }


        /// <summary>
        /// Gets/sets the number of decimals test results are rounded to before they are stored.
        /// </summary>
        public static int ResultsDecimalPrecision
        {
            get => Preferences.Get(nameof(ResultsDecimalPrecision), _resultsDecimalPrecisionDefault);
            set => Preferences.Set(nameof(ResultsDecimalPrecision), value);
        }

        /// <summary>
        /// Map view settings are not restored here; ResetMapViewSettings does that separately.
        /// </summary>
        public static void Reset()
        {
            RememberLogin = _rememberLoginDefault;
            UserAccountId = _userAccountIdDefault;
            CurrentPageKey = _currentPageKeyDefault;
            MobileServiceUrl = _mobileServiceUrlDefault;
            InitialSyncCompletedForUsers = _initialSyncCompletedForUsersDefault;
            IncludePhotosInReport = _includePhotosInReportDefault;
        }

        /// <summary>
        /// The list is stored as ids each followed by ';', e.g. "1;2;12;". Adding 5 gives
        /// "1;2;12;5;", and adding an id already present leaves the string unchanged.
        /// </summary>
        public static void AddToInitialSyncCompleteForUsers(string userAccountId)
        {
            // Splitting on ';' matches whole ids only, so "2" does not match inside "12". The
            // trailing ';' gives an empty last element, so an empty id always counts as present.
            if (!InitialSyncCompletedForUsers.Split(';').Contains(userAccountId))
            {
                InitialSyncCompletedForUsers = $"{InitialSyncCompletedForUsers}{userAccountId};";
            }
        }

        /// <summary>
        /// An empty id returns true even before any sync, because splitting "" or "1;" yields an
        /// empty element.
        /// </summary>
        public static bool CheckInitialSyncCompleteForUser(string userAccountId)
        {
            return InitialSyncCompletedForUsers.Split(';').Contains(userAccountId);
        }

        public static void ResetMapViewSettings()
        {
            MapViewCenterLat = _mapViewCenterLatDefault;
            MapViewCenterLon = _mapViewCenterLonDefault;
            MapViewZoomLevel = _mapViewZoomLevelDefault;
        }
    }
}
