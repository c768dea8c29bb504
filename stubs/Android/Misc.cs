// Stands in for the Android host: Android.Graphics (bitmaps know their size, nothing is drawn),
// Android.Animation, Android.Text, Android.Webkit (holds pages, draws nothing), Android.Print and
// Android.Provider.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using Android.App;
using Android.OS;
using Android.Views;

namespace Android.Graphics
{
    [Flags] public enum PaintFlags { None = 0, UnderlineText = 8, StrikeThruText = 16 }

    public struct Color
    {
        readonly int _argb;
        public Color(int argb) { _argb = argb; }
        public int ToArgb() => _argb;
        public static implicit operator int(Color c) => c._argb;
        public static Color Green => new Color(unchecked((int)0xFF008000));
        public static Color Maroon => new Color(unchecked((int)0xFF800000));
        public static Color Red => new Color(unchecked((int)0xFFFF0000));
        public static Color White => new Color(-1);
        /// <summary>#RGB, #RRGGBB or #AARRGGBB.</summary>
        public static Color ParseColor(string colorString)
        {
            var hex = colorString.TrimStart('#');
            if (hex.Length == 3) hex = string.Concat(hex.Select(c => new string(c, 2)));
            var v = Convert.ToUInt32(hex, 16);
            return new Color(unchecked((int)(hex.Length == 6 ? 0xFF000000 | v : v)));
        }
        public override string ToString() => "#" + _argb.ToString("X8");
    }

    public class Rect : Java.Lang.Object
    {
        public Rect() { }
        public Rect(int left, int top, int right, int bottom) { Set(left, top, right, bottom); }
        public int Left, Top, Right, Bottom;
        public void Set(int left, int top, int right, int bottom) { Left = left; Top = top; Right = right; Bottom = bottom; }
    }

    /// <summary>A decoded image: its size, and the file it came from.</summary>
    public sealed class Bitmap : Java.Lang.Object
    {
        internal Bitmap(int width, int height, byte[] data) { Width = width; Height = height; Data = data; }
        public int Width { get; }
        public int Height { get; }
        internal byte[] Data { get; }
    }

    public static class BitmapFactory
    {
        public class Options : Java.Lang.Object
        {
            public bool InJustDecodeBounds { get; set; }
            public int InSampleSize { get; set; } = 1;
            public int OutHeight { get; set; }
            public int OutWidth { get; set; }
        }

        public static Bitmap DecodeFile(string pathName, Options opts = null) => File.Exists(pathName) ? Decode(File.ReadAllBytes(pathName), opts) : null;
        public static Bitmap DecodeStream(Stream stream, Rect outPadding, Options opts)
        {
            using var copy = new MemoryStream();
            stream.CopyTo(copy);
            return Decode(copy.ToArray(), opts);
        }

        /// <summary>Reads the size from a PNG, JPEG, GIF or BMP header; null for anything else.</summary>
        static Bitmap Decode(byte[] d, Options opts)
        {
            int w = 0, h = 0;
            int BE(int i) => d[i] << 8 | d[i + 1];
            if (d.Length > 24 && d[0] == 0x89 && d[1] == 'P') { w = BE(16) << 16 | BE(18); h = BE(20) << 16 | BE(22); }
            else if (d.Length > 10 && d[0] == 'G' && d[1] == 'I') { w = d[6] | d[7] << 8; h = d[8] | d[9] << 8; }
            else if (d.Length > 26 && d[0] == 'B' && d[1] == 'M') { w = BitConverter.ToInt32(d, 18); h = Math.Abs(BitConverter.ToInt32(d, 22)); }
            else if (d.Length > 4 && d[0] == 0xFF && d[1] == 0xD8)
                for (var i = 2; i + 9 < d.Length && d[i] == 0xFF;)
                {
                    var m = d[i + 1];
                    if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC) { h = BE(i + 5); w = BE(i + 7); break; }
                    i += 2 + BE(i + 2);
                }
            if (w <= 0 || h <= 0) return null;
            if (opts != null)
            {
                var s = Math.Max(1, opts.InSampleSize);
                opts.OutWidth = w / s; opts.OutHeight = h / s;
                if (opts.InJustDecodeBounds) return null;
                return new Bitmap(w / s, h / s, d);
            }
            return new Bitmap(w, h, d);
        }
    }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        public Drawable() { }
        internal Drawable(int resourceId) { ResourceId = resourceId; }
        public int ResourceId { get; }
    }
    public class BitmapDrawable : Drawable { public BitmapDrawable(Bitmap bitmap) { Bitmap = bitmap; } public Bitmap Bitmap { get; } }
}

namespace Android.Animation
{
    /// <summary>Nothing is drawn: Start applies the end values at once and tells the end after the duration.</summary>
    public class Animator : Java.Lang.Object
    {
        public long Duration { get; set; } = 300;
        public event EventHandler AnimationStart, AnimationEnd;
        public virtual void Start()
        {
            AnimationStart?.Invoke(this, EventArgs.Empty);
            Apply();
            Looper.MainLooper.PostDelayed(() => AnimationEnd?.Invoke(this, EventArgs.Empty), Duration);
        }
        internal virtual void Apply() { }
    }
    public class ObjectAnimator : Animator
    {
        object _target;
        string _property;
        float _end;
        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values) =>
            new ObjectAnimator { _target = target, _property = propertyName, _end = values.Last() };
        internal override void Apply()
        {
            var p = _target.GetType().GetProperty(_property, BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase);
            if (p != null && p.CanWrite && p.PropertyType == typeof(float)) p.SetValue(_target, _end);
        }
    }
    public class AnimatorSet : Animator
    {
        readonly List<Animator> _items = new List<Animator>();
        public void PlayTogether(params Animator[] items) => _items.AddRange(items);
        internal override void Apply() { foreach (var a in _items) a.Start(); }
    }
}

namespace Android.Text
{
    public interface ISpanned : Java.Lang.ICharSequence { }
    public enum FromHtmlOptions { ModeLegacy = 0, ModeCompact = 63 }

    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after) { Text = text; Start = start; BeforeCount = before; AfterCount = after; }
        public IEnumerable<char> Text { get; }
        public int Start { get; }
        public int BeforeCount { get; }
        public int AfterCount { get; }
    }

    public static class Html
    {
        sealed class Spanned : Java.Lang.Object, ISpanned { readonly string _t; public Spanned(string t) { _t = t; } public override string ToString() => _t; }
        /// <summary>The text of the markup: line breaks for br and paragraph ends, tags dropped, entities decoded.</summary>
        public static ISpanned FromHtml(string source) => FromHtml(source, FromHtmlOptions.ModeLegacy);
        public static ISpanned FromHtml(string source, FromHtmlOptions flags)
        {
            var text = Regex.Replace(source ?? "", @"<br\s*/?>", "\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"</p>", "\n\n", RegexOptions.IgnoreCase);
            text = Regex.Replace(text, @"<[^>]+>", "");
            return new Spanned(System.Net.WebUtility.HtmlDecode(text).TrimEnd('\n'));
        }
    }
}

namespace Android.Text.Method
{
    public interface IMovementMethod { }
    public class LinkMovementMethod : Java.Lang.Object, IMovementMethod { static readonly LinkMovementMethod _instance = new LinkMovementMethod(); public static IMovementMethod Instance => _instance; }
}

namespace Android.Webkit
{
    public interface IWebResourceRequest { Net.Uri Url { get; } }
    public class WebSettings : Java.Lang.Object { public bool JavaScriptEnabled { get; set; } }
    public class WebViewClient : Java.Lang.Object
    {
        public WebViewClient() { }
        public virtual bool ShouldOverrideUrlLoading(WebView view, IWebResourceRequest request) => false;
    }

    /// <summary>Holds the pages it is given and its history; renders nothing.</summary>
    public class WebView : ViewGroup
    {
        readonly List<string> _history = new List<string>();
        int _index = -1;
        WebViewClient _client;
        public WebView(Content.Context context) : base(context) { }
        public WebView(Content.Context context, Util.IAttributeSet attrs) : base(context, attrs) { }
        public WebSettings Settings { get; } = new WebSettings();
        public string Url => _index >= 0 ? _history[_index] : null;
        public string Data { get; private set; }
        public bool CanGoBack() => _index > 0;
        public bool CanGoForward() => _index < _history.Count - 1;
        public void SetWebViewClient(WebViewClient client) => _client = client;
        public void LoadUrl(string url) { _history.RemoveRange(_index + 1, _history.Count - _index - 1); _history.Add(url); _index++; Data = null; }
        public void LoadData(string data, string mimeType, string encoding) => Data = data;
        public void GoBack() { if (CanGoBack()) _index--; }
        public void GoForward() { if (CanGoForward()) _index++; }
        public void Reload() { }
    }
}

namespace Android.Print
{
    public class PrintAttributes : Java.Lang.Object { }
    public enum PrintContentType { Document = 0, Photo = 1 }
    public class PageRange : Java.Lang.Object
    {
        public PageRange(int start, int end) { Start = start; End = end; }
        public int Start { get; }
        public int End { get; }
        public static PageRange AllPages { get; } = new PageRange(0, int.MaxValue);
    }
    public class PrintDocumentInfo : Java.Lang.Object
    {
        public string Name { get; private set; }
        public PrintContentType ContentType { get; private set; }
        public class Builder : Java.Lang.Object
        {
            readonly PrintDocumentInfo _info = new PrintDocumentInfo();
            public Builder(string name) { _info.Name = name; }
            public Builder SetContentType(PrintContentType type) { _info.ContentType = type; return this; }
            public PrintDocumentInfo Build() => _info;
        }
    }
    public abstract class PrintDocumentAdapter : Java.Lang.Object
    {
        protected PrintDocumentAdapter() { }
        public abstract void OnLayout(PrintAttributes oldAttributes, PrintAttributes newAttributes, CancellationSignal cancellationSignal, LayoutResultCallback callback, Bundle extras);
        public abstract void OnWrite(PageRange[] pages, ParcelFileDescriptor destination, CancellationSignal cancellationSignal, WriteResultCallback callback);
        public class LayoutResultCallback : Java.Lang.Object
        {
            public PrintDocumentInfo Info { get; private set; }
            public bool Cancelled { get; private set; }
            public void OnLayoutFinished(PrintDocumentInfo info, bool changed) => Info = info;
            public void OnLayoutCancelled() => Cancelled = true;
        }
        public class WriteResultCallback : Java.Lang.Object
        {
            public PageRange[] WrittenPages { get; private set; }
            public void OnWriteFinished(PageRange[] pages) => WrittenPages = pages;
            public string Failure { get; private set; }
            public void OnWriteFailed(string error) => Failure = error;
        }
    }
}

namespace Android.Provider
{
    public static class Settings { public const string ActionLocationSourceSettings = "android.settings.LOCATION_SOURCE_SETTINGS"; }
}
