// Stands in for the Xamarin.Essentials device APIs the app calls (the served package only throws on
// net10.0): Preferences in a preferences file, Connectivity and DeviceDisplay from the stand-in
// device, MainThread on the main loop, MediaPicker/FilePicker over the files given to the device, Geolocation
// from the position given to it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Android.App;
using Android.OS;

namespace Xamarin.Essentials
{
    public static class Platform
    {
        public static void Init(Application application) { }
        public static void OnRequestPermissionsResult(int requestCode, string[] permissions, global::Android.Content.PM.Permission[] grantResults) { }
    }

    /// <summary>Values in the shared preferences file Essentials uses ("PACKAGE.xamarinessentials").</summary>
    public static class Preferences
    {
        static global::Android.Content.ISharedPreferences Prefs => Application.Context.GetSharedPreferences(AndroidHost.PackageName + ".xamarinessentials", global::Android.Content.FileCreationMode.Private);
        public static void Remove(string key) => Prefs.Edit().Remove(key).Apply();
        public static string Get(string key, string defaultValue) => Prefs.GetString(key, defaultValue);
        public static bool Get(string key, bool defaultValue) => Prefs.GetBoolean(key, defaultValue);
        public static int Get(string key, int defaultValue) => Prefs.GetInt(key, defaultValue);
        public static double Get(string key, double defaultValue) => Prefs.GetString(key, null) is string s ? double.Parse(s, CultureInfo.InvariantCulture) : defaultValue;
        public static void Set(string key, string value) { if (value == null) Remove(key); else Prefs.Edit().PutString(key, value).Apply(); }
        public static void Set(string key, bool value) => Prefs.Edit().PutBoolean(key, value).Apply();
        public static void Set(string key, int value) => Prefs.Edit().PutInt(key, value).Apply();
        public static void Set(string key, double value) => Prefs.Edit().PutString(key, value.ToString("R", CultureInfo.InvariantCulture)).Apply();
    }

    public enum NetworkAccess { Unknown = 0, None = 1, Local = 2, ConstrainedInternet = 3, Internet = 4 }
    public static class Connectivity
    {
        public static NetworkAccess NetworkAccess => AndroidHost.Device.Transport == null ? NetworkAccess.None : NetworkAccess.Internet;
    }

    public readonly struct DisplayInfo
    {
        public DisplayInfo(double width, double height, double density) { Width = width; Height = height; Density = density; }
        public double Width { get; }
        public double Height { get; }
        public double Density { get; }
    }
    public static class DeviceDisplay
    {
        public static DisplayInfo MainDisplayInfo => new DisplayInfo(AndroidHost.Device.WidthPixels, AndroidHost.Device.HeightPixels, AndroidHost.Device.Density);
    }

    public static class MainThread
    {
        public static bool IsMainThread => Looper.MyLooper() == Looper.MainLooper;
        public static void BeginInvokeOnMainThread(Action action) { if (IsMainThread) action(); else Looper.MainLooper.Post(action); }
    }

    public class Location
    {
        public Location() { }
        public Location(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; Timestamp = DateTimeOffset.UtcNow; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public DateTimeOffset Timestamp { get; set; }
        public double? Accuracy { get; set; }
        public double? Altitude { get; set; }
        public double? VerticalAccuracy { get; set; }
        public double? Course { get; set; }
        public double? Speed { get; set; }
    }

    public enum GeolocationAccuracy { Default = 0, Lowest = 1, Low = 2, Medium = 3, High = 4, Best = 5 }
    public class GeolocationRequest
    {
        public GeolocationRequest(GeolocationAccuracy accuracy, TimeSpan timeout) { DesiredAccuracy = accuracy; Timeout = timeout; }
        public GeolocationAccuracy DesiredAccuracy { get; set; }
        public TimeSpan Timeout { get; set; }
    }

    public class FeatureNotEnabledException : InvalidOperationException { public FeatureNotEnabledException(string message) : base(message) { } }

    /// <summary>The device's position from AndroidHost.Device.Position: null without a fix, refused with location turned off.</summary>
    public static class Geolocation
    {
        public static Task<Location> GetLocationAsync(GeolocationRequest request)
        {
            if (!AndroidHost.Device.LocationEnabled) throw new FeatureNotEnabledException("Location services are not enabled on device.");
            return Task.FromResult(AndroidHost.Device.Position);
        }
    }

    public class FileBase
    {
        public FileBase(string fullPath) { FullPath = fullPath; FileName = Path.GetFileName(fullPath); }
        public string FullPath { get; }
        public string FileName { get; }
    }
    public class FileResult : FileBase { public FileResult(string fullPath) : base(fullPath) { } }

    public class FilePickerFileType
    {
        internal FilePickerFileType(params string[] extensions) { Extensions = extensions; }
        internal IReadOnlyList<string> Extensions { get; }
        public static FilePickerFileType Images { get; } = new FilePickerFileType(".png", ".jpg", ".jpeg", ".gif", ".bmp", ".webp");
    }
    public class PickOptions
    {
        public string PickerTitle { get; set; }
        public FilePickerFileType FileTypes { get; set; }
    }
    public class MediaPickerOptions { public string Title { get; set; } }

    /// <summary>The user picks the files queued in AndroidHost.Device.FilesToPick; an empty queue is a cancelled pick.</summary>
    public static class FilePicker
    {
        public static Task<IEnumerable<FileResult>> PickMultipleAsync(PickOptions options = null)
        {
            var picked = new List<FileResult>();
            lock (AndroidHost.Device.FilesToPick)
                while (AndroidHost.Device.FilesToPick.Count > 0) picked.Add(new FileResult(AndroidHost.Device.FilesToPick.Dequeue()));
            var types = options?.FileTypes?.Extensions;
            return Task.FromResult<IEnumerable<FileResult>>(picked.Count == 0 ? null : picked.Where(f => types == null || types.Contains(Path.GetExtension(f.FullPath).ToLowerInvariant())).ToList());
        }
    }
    public static class MediaPicker
    {
        public static bool IsCaptureSupported => false;
        public static Task<FileResult> PickPhotoAsync(MediaPickerOptions options = null)
        {
            lock (AndroidHost.Device.FilesToPick)
                return Task.FromResult(AndroidHost.Device.FilesToPick.Count == 0 ? null : new FileResult(AndroidHost.Device.FilesToPick.Dequeue()));
        }
    }
}
