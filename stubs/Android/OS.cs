// Stands in for the Android host: Android.OS (the main loop, Bundle, Build, Environment) and Android.Util.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Android.App;

namespace Android.OS
{
    public interface IParcelable { }
    public interface IBinder { }
    internal sealed class Binder : Java.Lang.Object, IBinder { }

    /// <summary>A message queue run by one thread; the main looper runs all UI work in order.</summary>
    public sealed class Looper : Java.Lang.Object
    {
        [ThreadStatic] static Looper _mine;
        static Looper _main;
        static readonly object Gate = new object();
        readonly BlockingCollection<Action> _queue = new BlockingCollection<Action>();
        internal readonly SynchronizationContext Context;
        public Thread Thread { get; }

        Looper() { Thread = Thread.CurrentThread; Context = new LooperSynchronizationContext(this); }

        public static void Prepare()
        {
            if (_mine != null) throw new Java.Lang.RuntimeException("Only one Looper may be created per thread");
            _mine = new Looper();
            SynchronizationContext.SetSynchronizationContext(_mine.Context);
        }

        /// <summary>Makes the calling thread the main thread; the host's start does this before the app is created.</summary>
        public static void PrepareMainLooper()
        {
            lock (Gate)
            {
                if (_main != null) throw new Java.Lang.IllegalStateException("The main Looper has already been prepared.");
                Prepare();
                _main = _mine;
            }
        }

        /// <summary>The main looper; with no host thread prepared, one is started in the background.</summary>
        public static Looper MainLooper
        {
            get
            {
                lock (Gate)
                {
                    if (_main == null)
                    {
                        Looper started = null;
                        using var ready = new ManualResetEventSlim();
                        new Thread(() => { Prepare(); started = _mine; ready.Set(); Loop(); }) { IsBackground = true, Name = "main" }.Start();
                        ready.Wait();
                        _main = started;
                    }
                    return _main;
                }
            }
        }

        public static Looper MyLooper() => _mine;
        internal bool IsCurrentThread => Thread.CurrentThread == Thread;

        public static void Loop()
        {
            var me = _mine ?? throw new Java.Lang.RuntimeException("No Looper; Looper.prepare() wasn't called on this thread.");
            foreach (var work in me._queue.GetConsumingEnumerable())
            {
                if (me._queue.IsAddingCompleted) break;
                try { work(); }
                catch (Exception e) when (Android.Runtime.AndroidEnvironment.Raise(e)) { }
                catch (Exception e) { AndroidHost.Crash(e); }
            }
        }

        /// <summary>Ends the loop without running the work still queued; from then on every post is refused (returns false).</summary>
        public void Quit() { lock (_queue) _queue.CompleteAdding(); }
        internal bool Post(Action work)
        {
            lock (_queue)
            {
                if (_queue.IsAddingCompleted) return false;
                _queue.Add(work);
                return true;
            }
        }
        internal bool PostDelayed(Action work, long delayMillis)
        {
            if (delayMillis <= 0) return Post(work);
            if (_queue.IsAddingCompleted) return false;
            Timer timer = null;
            timer = new Timer(_ => { timer.Dispose(); Post(work); }, null, delayMillis, Timeout.Infinite);
            return true;
        }
        internal int Pending => _queue.Count;

        sealed class LooperSynchronizationContext : SynchronizationContext
        {
            readonly Looper _looper;
            public LooperSynchronizationContext(Looper looper) { _looper = looper; }
            public override void Post(SendOrPostCallback d, object state) => _looper.Post(() => d(state));
            public override void Send(SendOrPostCallback d, object state)
            {
                if (_looper.IsCurrentThread) { d(state); return; }
                using var done = new ManualResetEventSlim();
                Exception error = null;
                _looper.Post(() => { try { d(state); } catch (Exception e) { error = e; } finally { done.Set(); } });
                done.Wait();
                if (error != null) throw error;
            }
            public override SynchronizationContext CreateCopy() => this;
        }
    }

    public class Handler : Java.Lang.Object
    {
        readonly Looper _looper;
        public Handler() : this(Looper.MyLooper() ?? Looper.MainLooper) { }
        public Handler(Looper looper) { _looper = looper; }
        public bool Post(Action action) => _looper.Post(action);
        public bool PostDelayed(Action action, long delayMillis) => _looper.PostDelayed(action, delayMillis);
    }

    public class Bundle : Java.Lang.Object
    {
        internal readonly Dictionary<string, object> Values;
        public Bundle() { Values = new Dictionary<string, object>(); }
        public Bundle(Bundle b) { Values = b == null ? new Dictionary<string, object>() : new Dictionary<string, object>(b.Values); }
        internal object Get(string key) => Values.TryGetValue(key, out var v) ? v : null;
        public void PutString(string key, string value) => Values[key] = value;
        public string GetString(string key) => Get(key) as string;
        public void PutInt(string key, int value) => Values[key] = value;
        public int GetInt(string key) => Get(key) is int i ? i : 0;
        public void PutStringArray(string key, string[] value) => Values[key] = value?.ToArray();
        public string[] GetStringArray(string key) => (Get(key) as string[])?.ToArray();
        public void PutStringArrayList(string key, IList<string> value) => Values[key] = value?.ToList();
        public IList<string> GetStringArrayList(string key) => (Get(key) as List<string>)?.ToList();
    }

    public enum BuildVersionCodes { Lollipop = 21, M = 23, N = 24, O = 26, P = 28, Q = 29, R = 30, S = 31, Tiramisu = 33 }

    public static class Build
    {
        public static string Brand => AndroidHost.Device.Brand;
        public static string Model => AndroidHost.Device.Model;
        public static IList<string> SupportedAbis => AndroidHost.Device.SupportedAbis;
        public static class VERSION
        {
            public static string Release => AndroidHost.Device.Release;
            public static BuildVersionCodes SdkInt => (BuildVersionCodes)AndroidHost.Device.SdkInt;
        }
    }

    public class CancellationSignal : Java.Lang.Object
    {
        public bool IsCanceled { get; private set; }
        public void Cancel() => IsCanceled = true;
    }

    public static class Environment
    {
        public static string DirectoryDownloads => "Download";
        /// <summary>Shared storage lives under the device's data folder.</summary>
        public static Java.IO.File GetExternalStoragePublicDirectory(string type)
        {
            var path = System.IO.Path.Combine(AndroidHost.DataDir, "sdcard", type);
            System.IO.Directory.CreateDirectory(path);
            return new Java.IO.File(path);
        }
    }

    public sealed class LocaleList : Java.Lang.Object
    {
        readonly IList<Java.Util.Locale> _locales;
        internal LocaleList(IList<Java.Util.Locale> locales) { _locales = locales; }
        public Java.Util.Locale Get(int index) => index < _locales.Count ? _locales[index] : null;
        public int Size() => _locales.Count;
    }

    public class ParcelFileDescriptor : Java.Lang.Object
    {
        public ParcelFileDescriptor(System.IO.Stream stream) { FileDescriptor = new Java.IO.FileDescriptor(stream); }
        public Java.IO.FileDescriptor FileDescriptor { get; }
    }
}

namespace Android.Util
{
    public interface IAttributeSet { string GetAttributeValue(string ns, string name); }

    public static class Log
    {
        /// <summary>Where logcat lines go; the console unless the host says otherwise.</summary>
        public static System.IO.TextWriter Output { get; set; } = Console.Out;
        static int Write(char level, string tag, string msg) { lock (typeof(Log)) Output.WriteLine($"{DateTime.Now:HH:mm:ss.fff} {level}/{tag}: {msg}"); return 0; }
        public static int Debug(string tag, string msg) => Write('D', tag, msg);
        public static int Info(string tag, string msg) => Write('I', tag, msg);
        public static int Warn(string tag, string msg) => Write('W', tag, msg);
        public static int Error(string tag, string msg) => Write('E', tag, msg);
    }

    public class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; }
        public int HeightPixels { get; set; }
        public int WidthPixels { get; set; }
    }

    public class TypedValue : Java.Lang.Object
    {
        public int Data { get; set; }
        public static int ComplexToDimensionPixelSize(int data, DisplayMetrics metrics) => (int)Math.Round(data * metrics.Density);
    }
}
