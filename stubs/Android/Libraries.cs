// Stands in for Android-only libraries the app uses: Google Material components
// (Google.Android.Material.*), Google Play Services maps and availability (Android.Gms.*),
// Square.Picasso (image loading) and Syncfusion.SfPdfViewer.Android (holds the document, draws nothing).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Gms.Maps.Model;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Google.Android.Material.FloatingActionButton
{
    public class FloatingActionButton : global::Android.Widget.ImageButton
    {
        public abstract class OnVisibilityChangedListener : Java.Lang.Object
        {
            protected OnVisibilityChangedListener() { }
            public virtual void OnHidden(FloatingActionButton fab) { }
            public virtual void OnShown(FloatingActionButton fab) { }
        }
        public FloatingActionButton(Context context) : base(context) { }
        public FloatingActionButton(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public void Show() => Show(null);
        public void Show(OnVisibilityChangedListener listener) { Visibility = ViewStates.Visible; listener?.OnShown(this); }
        public void Hide() => Hide(null);
        public void Hide(OnVisibilityChangedListener listener) { Visibility = ViewStates.Invisible; listener?.OnHidden(this); }
    }
}

namespace Google.Android.Material.Navigation
{
    /// <summary>A drawer's menu (app:menu) and header (app:headerLayout) from the layout attributes.</summary>
    public class NavigationView : global::Android.Widget.FrameLayout
    {
        public class NavigationItemSelectedEventArgs : EventArgs { public NavigationItemSelectedEventArgs(bool handled, IMenuItem menuItem) { Handled = handled; MenuItem = menuItem; } public bool Handled { get; set; } public IMenuItem MenuItem { get; } }
        public NavigationView(Context context) : base(context) { }
        public NavigationView(Context context, IAttributeSet attrs) : base(context, attrs)
        {
            int? Res(string attr, string kind) { var v = attrs?.GetAttributeValue(null, attr); return v == null ? null : AndroidHost.ResourceId(kind, v.Substring(v.IndexOf('/') + 1)); }
            if (Res("menu", "menu") is int menu) new MenuInflater(context).Inflate(menu, Menu);
            if (Res("headerLayout", "layout") is int header) InflateHeaderView(header);
        }
        public IMenu Menu { get; } = new global::Android.Views.Menu(null);
        public event EventHandler<NavigationItemSelectedEventArgs> NavigationItemSelected;
        public View InflateHeaderView(int res) { var v = LayoutInflater.From(Context).Inflate(res, this, false); AddView(v); return v; }
        internal bool Select(IMenuItem item) { var e = new NavigationItemSelectedEventArgs(false, item); NavigationItemSelected?.Invoke(this, e); return e.Handled; }
    }
}

namespace Google.Android.Material.Snackbar
{
    public abstract class BaseTransientBottomBar : Java.Lang.Object
    {
        public bool IsShown { get; private set; }
        public virtual void Show() { IsShown = true; AndroidHost.ShowMessage(Text); }
        public void Dismiss() => IsShown = false;
        internal string Text;
    }
    public class Snackbar : BaseTransientBottomBar
    {
        public const int LengthIndefinite = -2, LengthShort = -1, LengthLong = 0;
        View _view;
        Snackbar() { }
        public int Duration { get; private set; }
        public string ActionText { get; private set; }
        Action<View> _action;
        public static Snackbar Make(View view, string text, int duration) => new Snackbar { _view = view, Text = text, Duration = duration };
        public Snackbar SetAction(string text, Action<View> clickHandler) { ActionText = text; _action = clickHandler; return this; }
        public Snackbar SetAction(int resId, Action<View> clickHandler) => SetAction(_view.Context.Resources.GetString(resId), clickHandler);
    }
}

namespace Google.Android.Material.Tabs
{
    using AndroidX.ViewPager2.Widget;

    public class TabLayout : global::Android.Widget.FrameLayout
    {
        public class Tab : Java.Lang.Object
        {
            internal TabLayout Parent;
            public int Position => Parent?._tabs.IndexOf(this) ?? -1;
            public string Text { get; private set; }
            public Tab SetText(string text) { Text = text; return this; }
            /// <summary>The user taps the tab.</summary>
            public void Select() => Parent?.SelectTab(this);
        }
        public class TabSelectedEventArgs : EventArgs { public TabSelectedEventArgs(Tab tab) { Tab = tab; } public Tab Tab { get; } }

        readonly List<Tab> _tabs = new List<Tab>();
        public TabLayout(Context context) : base(context) { }
        public TabLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public event EventHandler<TabSelectedEventArgs> TabSelected, TabUnselected, TabReselected;
        public int SelectedTabPosition { get; private set; } = -1;
        public Tab NewTab() => new Tab();
        public void AddTab(Tab tab) { tab.Parent = this; _tabs.Add(tab); if (SelectedTabPosition < 0) SelectTab(tab); }
        public Tab GetTabAt(int index) => index >= 0 && index < _tabs.Count ? _tabs[index] : null;
        public void RemoveAllTabs() { _tabs.Clear(); SelectedTabPosition = -1; }
        public void SelectTab(Tab tab)
        {
            var old = GetTabAt(SelectedTabPosition);
            if (old == tab) { TabReselected?.Invoke(this, new TabSelectedEventArgs(tab)); return; }
            SelectedTabPosition = tab.Position;
            if (old != null) TabUnselected?.Invoke(this, new TabSelectedEventArgs(old));
            TabSelected?.Invoke(this, new TabSelectedEventArgs(tab));
        }
    }

    /// <summary>Keeps a tab row and a pager together: one tab per page, a tab tap turns the page and a page turn selects the tab.</summary>
    public class TabLayoutMediator : Java.Lang.Object
    {
        public interface ITabConfigurationStrategy { void OnConfigureTab(TabLayout.Tab tab, int position); }
        readonly TabLayout _tabs;
        readonly ViewPager2 _pager;
        readonly ITabConfigurationStrategy _strategy;
        public TabLayoutMediator(TabLayout tabLayout, ViewPager2 viewPager, ITabConfigurationStrategy tabConfigurationStrategy) { _tabs = tabLayout; _pager = viewPager; _strategy = tabConfigurationStrategy; }
        public void Attach()
        {
            if (_pager.Adapter == null) throw new Java.Lang.IllegalStateException("TabLayoutMediator attached before ViewPager2 has an adapter");
            _tabs.RemoveAllTabs();
            for (var i = 0; i < _pager.Adapter.ItemCount; i++) { var tab = _tabs.NewTab(); _strategy.OnConfigureTab(tab, i); _tabs.AddTab(tab); }
            _tabs.SelectTab(_tabs.GetTabAt(_pager.CurrentItem));
            _tabs.TabSelected += (s, e) => _pager.SetCurrentItem(e.Tab.Position, true);
            _pager.PageSelected += p => { if (_tabs.SelectedTabPosition != p) _tabs.SelectTab(_tabs.GetTabAt(p)); };
        }
    }
}

namespace Google.Android.Material.TextField
{
    public class TextInputEditText : global::Android.Widget.EditText
    {
        public TextInputEditText(Context context) : base(context) { }
        public TextInputEditText(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public TextInputEditText(Context context, IAttributeSet attrs, int defStyleAttr) : base(context, attrs) { }
        public TextInputEditText(IntPtr javaReference, global::Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer) { }
    }
    public class TextInputLayout : global::Android.Widget.LinearLayout
    {
        public TextInputLayout(Context context) : base(context) { }
        public TextInputLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public string Error { get; set; }
        public string Hint { get; set; }
    }
}

namespace Android.Gms.Common
{
    public static class ConnectionResult { public const int Success = 0, ServiceMissing = 1; }
    public class GoogleApiAvailability : Java.Lang.Object
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();
        public int IsGooglePlayServicesAvailable(Context context) => AndroidHost.Device.PlayServicesAvailable ? ConnectionResult.Success : ConnectionResult.ServiceMissing;
    }
}

namespace Android.Gms.Maps.Model
{
    public class LatLng : Java.Lang.Object
    {
        public LatLng(double latitude, double longitude) { Latitude = latitude; Longitude = longitude; }
        public double Latitude { get; }
        public double Longitude { get; }
    }
    public class LatLngBounds : Java.Lang.Object
    {
        internal LatLngBounds(LatLng southwest, LatLng northeast) { Southwest = southwest; Northeast = northeast; }
        public LatLng Southwest { get; }
        public LatLng Northeast { get; }
        public LatLng Center => new LatLng((Southwest.Latitude + Northeast.Latitude) / 2, (Southwest.Longitude + Northeast.Longitude) / 2);
        public class Builder : Java.Lang.Object
        {
            readonly List<LatLng> _points = new List<LatLng>();
            public Builder Include(LatLng point) { _points.Add(point); return this; }
            public LatLngBounds Build() => _points.Count == 0 ? throw new Java.Lang.IllegalStateException("no included points")
                : new LatLngBounds(new LatLng(_points.Min(p => p.Latitude), _points.Min(p => p.Longitude)), new LatLng(_points.Max(p => p.Latitude), _points.Max(p => p.Longitude)));
        }
    }
    public class CameraPosition : Java.Lang.Object
    {
        internal CameraPosition(LatLng target, float zoom) { Target = target; Zoom = zoom; }
        public LatLng Target { get; }
        public float Zoom { get; }
    }
    public class BitmapDescriptor : Java.Lang.Object { internal BitmapDescriptor(float hue) { Hue = hue; } public float Hue { get; } }
    public static class BitmapDescriptorFactory
    {
        public const float HueRed = 0f, HueGreen = 120f, HueBlue = 240f;
        public static BitmapDescriptor DefaultMarker(float hue) => new BitmapDescriptor(hue);
    }
    public class MarkerOptions : Java.Lang.Object
    {
        public LatLng Position { get; private set; }
        public string Title { get; private set; }
        public string Snippet { get; private set; }
        public BitmapDescriptor Icon { get; private set; }
        public MarkerOptions SetPosition(LatLng position) { Position = position; return this; }
        public MarkerOptions SetTitle(string title) { Title = title; return this; }
        public MarkerOptions SetSnippet(string snippet) { Snippet = snippet; return this; }
        public MarkerOptions SetIcon(BitmapDescriptor icon) { Icon = icon; return this; }
    }
    public class Marker : Java.Lang.Object
    {
        internal Marker(MarkerOptions o) { Position = o.Position; Title = o.Title; Snippet = o.Snippet; Icon = o.Icon; }
        public LatLng Position { get; set; }
        public string Title { get; set; }
        public string Snippet { get; set; }
        public BitmapDescriptor Icon { get; private set; }
        public void SetIcon(BitmapDescriptor icon) => Icon = icon;
    }
}

namespace Android.Gms.Maps
{
    public interface IOnMapReadyCallback { void OnMapReady(GoogleMap googleMap); }

    public class CameraUpdate : Java.Lang.Object
    {
        internal Func<CameraPosition, CameraPosition> Apply;
    }
    public static class CameraUpdateFactory
    {
        public static CameraUpdate NewLatLngZoom(LatLng latLng, float zoom) => new CameraUpdate { Apply = _ => new CameraPosition(latLng, zoom) };
        public static CameraUpdate ZoomTo(float zoom) => new CameraUpdate { Apply = c => new CameraPosition(c.Target, zoom) };
        /// <summary>Centres on the bounds, at the zoom where their larger span fills a 256-pixel tile.</summary>
        public static CameraUpdate NewLatLngBounds(LatLngBounds bounds, int padding) => new CameraUpdate
        {
            Apply = _ =>
            {
                var span = Math.Max(bounds.Northeast.Latitude - bounds.Southwest.Latitude, bounds.Northeast.Longitude - bounds.Southwest.Longitude);
                return new CameraPosition(bounds.Center, span <= 0 ? 21f : (float)Math.Min(21, Math.Max(2, Math.Log(360 / span, 2))));
            }
        };
    }

    /// <summary>Holds markers and the camera; draws nothing.</summary>
    public class GoogleMap : Java.Lang.Object
    {
        public const int MapTypeNormal = 1, MapTypeSatellite = 2;
        public interface IInfoWindowAdapter { View GetInfoContents(Marker marker); View GetInfoWindow(Marker marker); }
        public class CameraChangeEventArgs : EventArgs { public CameraChangeEventArgs(CameraPosition position) { Position = position; } public CameraPosition Position { get; } }
        public class InfoWindowClickEventArgs : EventArgs { public InfoWindowClickEventArgs(Marker marker) { Marker = marker; } public Marker Marker { get; } }

        readonly List<Marker> _markers = new List<Marker>();
        internal GoogleMap() { }
        public int MapType { get; set; } = MapTypeNormal;
        public CameraPosition CameraPosition { get; private set; } = new CameraPosition(new LatLng(0, 0), 2f);
        public IInfoWindowAdapter InfoWindowAdapter { get; private set; }
        public event EventHandler<CameraChangeEventArgs> CameraChange;
        public event EventHandler<InfoWindowClickEventArgs> InfoWindowClick;
        public Marker AddMarker(MarkerOptions options) { var m = new Marker(options); _markers.Add(m); return m; }
        public void Clear() => _markers.Clear();
        public void MoveCamera(CameraUpdate update) { CameraPosition = update.Apply(CameraPosition); CameraChange?.Invoke(this, new CameraChangeEventArgs(CameraPosition)); }
        public void SetInfoWindowAdapter(IInfoWindowAdapter adapter) => InfoWindowAdapter = adapter;
    }

    public class SupportMapFragment : AndroidX.Fragment.App.Fragment
    {
        readonly GoogleMap _map = new GoogleMap();
        public static SupportMapFragment NewInstance() => new SupportMapFragment();
        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => new FrameLayout(inflater.Context);
        public void GetMapAsync(IOnMapReadyCallback callback) => Looper.MainLooper.Post(() => callback.OnMapReady(_map));
    }
}

namespace Square.Picasso
{
    using global::Android.Graphics;

    public interface ICallback { void OnSuccess(); void OnError(Java.Lang.Exception e); }

    /// <summary>Loads images from files, addresses or resources into image views, off the main loop.</summary>
    public class Picasso : Java.Lang.Object
    {
        public interface IListener { void OnImageLoadFailed(Picasso picasso, global::Android.Net.Uri uri, Java.Lang.Exception exception); }
        static Picasso _singleton;
        static readonly HttpClient Http = new HttpClient();
        IListener _listener;
        Picasso() { }
        public static Picasso Get() { lock (typeof(Picasso)) return _singleton ??= new Picasso(); }
        public static void SetSingletonInstance(Picasso picasso) { lock (typeof(Picasso)) { if (_singleton != null) throw new Java.Lang.IllegalStateException("Singleton instance already exists."); _singleton = picasso; } }
        public bool LoggingEnabled { get; set; }
        public bool IndicatorsEnabled { get; private set; }
        public void SetIndicatorsEnabled(bool enabled) => IndicatorsEnabled = enabled;
        public RequestCreator Load(Java.IO.File file) => new RequestCreator(this, global::Android.Net.Uri.FromFile(file), 0);
        public RequestCreator Load(global::Android.Net.Uri uri) => new RequestCreator(this, uri, 0);
        public RequestCreator Load(int resourceId) => new RequestCreator(this, null, resourceId);

        internal Task<Bitmap> Fetch(global::Android.Net.Uri uri) => Task.Run(async () =>
        {
            byte[] data = uri.Scheme == "http" || uri.Scheme == "https" ? await Http.GetByteArrayAsync(uri.ToString()) : File.ReadAllBytes(global::Android.Content.ContentResolver.FilePath(uri));
            using var stream = new MemoryStream(data);
            return BitmapFactory.DecodeStream(stream, null, null) ?? throw new IOException("Failed to decode image: " + uri);
        });
        internal void Failed(global::Android.Net.Uri uri, Java.Lang.Exception e)
        {
            if (LoggingEnabled) Log.Warn("Picasso", "Failed " + uri + ": " + e.Message);
            _listener?.OnImageLoadFailed(this, uri, e);
        }

        public class Builder : Java.Lang.Object
        {
            readonly Picasso _picasso = new Picasso();
            public Builder(Context context) { }
            public Builder Listener(IListener listener) { _picasso._listener = listener; return this; }
            public Picasso Build() => _picasso;
        }
    }

    public class RequestCreator : Java.Lang.Object
    {
        readonly Picasso _picasso;
        readonly global::Android.Net.Uri _uri;
        readonly int _resourceId;
        int _placeholder, _error;
        internal RequestCreator(Picasso picasso, global::Android.Net.Uri uri, int resourceId) { _picasso = picasso; _uri = uri; _resourceId = resourceId; }
        public RequestCreator Placeholder(int placeholderResId) { _placeholder = placeholderResId; return this; }
        public RequestCreator Error(int errorResId) { _error = errorResId; return this; }
        public RequestCreator Fit() => this;
        public RequestCreator CenterCrop() => this;
        public RequestCreator OnlyScaleDown() => this;
        public RequestCreator Resize(int targetWidth, int targetHeight) => this;

        public void Fetch(ICallback callback) => Run(null, callback);
        public void Into(ImageView target) => Run(target ?? throw new Java.Lang.IllegalArgumentException("Target must not be null."), null);

        void Run(ImageView target, ICallback callback)
        {
            if (_uri == null) { target?.SetImageResource(_resourceId); callback?.OnSuccess(); return; }
            if (_placeholder != 0) target?.SetImageResource(_placeholder);
            _picasso.Fetch(_uri).ContinueWith(t => Looper.MainLooper.Post(() =>
            {
                if (t.IsCompletedSuccessfully) { target?.SetImageBitmap(t.Result); callback?.OnSuccess(); return; }
                var b = t.Exception?.GetBaseException();
                var e = b as Java.Lang.Exception ?? new Java.Lang.Exception(b?.Message, b);
                if (_error != 0) target?.SetImageResource(_error);
                _picasso.Failed(_uri, e);
                callback?.OnError(e);
            }));
        }
    }
}

namespace Syncfusion.SfPdfViewer.Android
{
    public class ToolbarSettings : Java.Lang.Object { public bool Enabled { get; set; } = true; public ViewStates Visibility { get; set; } }

    /// <summary>Holds the document it is given and its page settings; renders nothing.</summary>
    public class SfPdfViewer : global::Android.Widget.FrameLayout
    {
        public SfPdfViewer(Context context) : base(context) { }
        public SfPdfViewer(Context context, IAttributeSet attrs) : base(context, attrs) { }
        public bool EnableFormFilling { get; set; }
        public bool EnableScrollHead { get; set; }
        public bool IsTextSearchEnabled { get; set; }
        public bool IsTextSelectionEnabled { get; set; }
        public bool ShowPageNumber { get; set; }
        public int PageNumber { get; set; }
        public ToolbarSettings Toolbar { get; } = new ToolbarSettings();
        public byte[] Document { get; private set; }
        /// <summary>Takes the whole document wherever the stream stands, as a PDF reader reads it (its offsets count from the start).</summary>
        public void LoadDocument(Stream stream)
        {
            using var copy = new MemoryStream();
            if (stream.CanSeek) stream.Position = 0;
            stream.CopyTo(copy);
            Document = copy.ToArray();
            PageNumber = 1;
        }
        public void Unload() { Document = null; PageNumber = 0; }
    }
}
