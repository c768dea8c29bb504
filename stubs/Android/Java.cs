// Stands in for the Android host: the Java runtime classes as Xamarin.Android binds them
// (Java.Lang, Java.Lang.Reflect, Java.IO, Java.Net, Java.Nio, Java.Math, Java.Util) and Android.Runtime.
using System;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace Android.Runtime
{
    public enum JniHandleOwnership { DoNotTransfer = 0, TransferLocalRef = 1, TransferGlobalRef = 2 }
    [AttributeUsage(AttributeTargets.All)] public sealed class RegisterAttribute : Attribute { public RegisterAttribute(string name) { Name = name; } public string Name { get; } }
    [AttributeUsage(AttributeTargets.All)] public sealed class GeneratedEnumAttribute : Attribute { }
    /// <summary>Resource ids here are the app's compile-time constants, so there is nothing to renumber.</summary>
    public static class ResourceIdManager { public static void UpdateIdValues() { } }
    public class RaiseThrowableEventArgs : EventArgs { public RaiseThrowableEventArgs(Exception e) { Exception = e; } public Exception Exception { get; } public bool Handled { get; set; } }
    public static class AndroidEnvironment
    {
        public static event EventHandler<RaiseThrowableEventArgs> UnhandledExceptionRaiser;
        /// <summary>Called by the main loop for an exception that escaped UI work; true when a handler took it.</summary>
        internal static bool Raise(Exception e)
        {
            var args = new RaiseThrowableEventArgs(e);
            UnhandledExceptionRaiser?.Invoke(null, args);
            return args.Handled;
        }
    }
}

namespace Java.Lang
{
    using Android.Runtime;

    public interface ICharSequence { }
    public interface IRunnable { void Run(); }

    public class Object : IDisposable
    {
        static long _lastHandle;
        IntPtr _handle = new IntPtr(Interlocked.Increment(ref _lastHandle));
        public Object() { }
        public Object(IntPtr handle, JniHandleOwnership transfer) { }
        /// <summary>Non-zero until Dispose, like the peer handle of a bound Java object.</summary>
        public IntPtr Handle => _handle;
        public Class Class => Class.FromType(GetType());
        public void Dispose() { if (_handle == IntPtr.Zero) return; Dispose(true); _handle = IntPtr.Zero; }
        protected virtual void Dispose(bool disposing) { }
        public static implicit operator Object(int value) => new Integer(value);
        public static implicit operator Object(string value) => value == null ? null : new String(value);
        public static explicit operator int(Object value) => ((Integer)value).IntValue();
        public static explicit operator string(Object value) => value?.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string _value;
        public String(string value) { _value = value; }
        public override string ToString() => _value;
        public override bool Equals(object obj) => obj is String s && s._value == _value;
        public override int GetHashCode() => _value?.GetHashCode() ?? 0;
    }

    public sealed class Integer : Object
    {
        readonly int _value;
        public Integer(int value) { _value = value; }
        public int IntValue() => _value;
        public static int ReverseBytes(int i) => System.Buffers.Binary.BinaryPrimitives.ReverseEndianness(i);
        public override string ToString() => _value.ToString();
        public override bool Equals(object obj) => obj is Integer i && i._value == _value;
        public override int GetHashCode() => _value;
    }

    public class Throwable : System.Exception
    {
        public Throwable() { }
        public Throwable(string message) : base(message) { }
        public Throwable(string message, System.Exception inner) : base(message, inner) { }
        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }
    public class Exception : Throwable { public Exception() { } public Exception(string message) : base(message) { } public Exception(string message, System.Exception inner) : base(message, inner) { } }
    public class RuntimeException : Exception { public RuntimeException(string message) : base(message) { } }
    public class IllegalArgumentException : RuntimeException { public IllegalArgumentException(string message) : base(message) { } }
    public class IllegalStateException : RuntimeException { public IllegalStateException(string message) : base(message) { } }
    public class ClassNotFoundException : Exception { public ClassNotFoundException(string message) : base(message) { } }
    public class NoSuchMethodException : Exception { public NoSuchMethodException(string message) : base(message) { } }

    /// <summary>A Java class is the .NET type whose name, with the package's segments capitalised, matches it.</summary>
    public sealed class Class : Object
    {
        internal readonly Type Type;
        Class(Type type) { Type = type; }
        public static Class FromType(Type type) => new Class(type);
        public string Name => Type.GetCustomAttribute<RegisterAttribute>()?.Name.Replace('/', '.') ?? Type.FullName;

        public static Class ForName(string className)
        {
            var type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
                .FirstOrDefault(t => string.Equals(t.FullName, className, StringComparison.OrdinalIgnoreCase)
                    || t.GetCustomAttribute<RegisterAttribute>()?.Name.Replace('/', '.') == className);
            return type != null ? new Class(type) : throw new ClassNotFoundException(className);
        }

        public Reflect.Method GetMethod(string name, params Class[] parameterTypes) => Find(name, parameterTypes, BindingFlags.Public);
        public Reflect.Method GetDeclaredMethod(string name, params Class[] parameterTypes) => Find(name, parameterTypes, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly);

        Reflect.Method Find(string name, Class[] parameterTypes, BindingFlags visibility)
        {
            var count = parameterTypes?.Length ?? 0;
            var method = Type.GetMethods(visibility | BindingFlags.Instance | BindingFlags.Static | BindingFlags.NonPublic)
                .FirstOrDefault(m => string.Equals(m.Name, name, StringComparison.OrdinalIgnoreCase) && m.GetParameters().Length == count);
            return method != null ? new Reflect.Method(method) : throw new NoSuchMethodException(Type.FullName + "." + name);
        }
    }
}

namespace Java.Lang.Reflect
{
    public sealed class Method : Java.Lang.Object
    {
        readonly MethodInfo _method;
        internal Method(MethodInfo method) { _method = method; }
        public Java.Lang.Object Invoke(Java.Lang.Object receiver, params Java.Lang.Object[] args)
        {
            var parameters = _method.GetParameters();
            var values = (args ?? new Java.Lang.Object[0]).Select((a, i) => parameters[i].ParameterType == typeof(string) ? a?.ToString() : parameters[i].ParameterType == typeof(int) ? (object)(int)a : a).ToArray();
            object result;
            try { result = _method.Invoke(_method.IsStatic ? null : receiver, values); }
            catch (TargetInvocationException e) { throw e.InnerException; }
            return result switch { null => null, Java.Lang.Object o => o, int i => new Java.Lang.Integer(i), _ => new Java.Lang.String(result.ToString()) };
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception { public IOException(string message) : base(message) { } }
    public class FileNotFoundException : IOException { public FileNotFoundException(string message) : base(message) { } }

    public class File : Java.Lang.Object
    {
        public File(string path) { Path = path; }
        public File(File parent, string child) { Path = System.IO.Path.Combine(parent.Path, child); }
        public string Path { get; }
        public string AbsolutePath => System.IO.Path.GetFullPath(Path);
        public string Name => System.IO.Path.GetFileName(Path);
        public long Length() => System.IO.File.Exists(Path) ? new System.IO.FileInfo(Path).Length : 0;
        public override string ToString() => Path;
    }

    /// <summary>An open file, as a ParcelFileDescriptor hands it out.</summary>
    public sealed class FileDescriptor : Java.Lang.Object
    {
        internal FileDescriptor(System.IO.Stream stream) { Stream = stream; }
        internal System.IO.Stream Stream { get; }
    }

    public class InputStream : Java.Lang.Object
    {
        protected readonly System.IO.Stream Stream;
        protected InputStream(System.IO.Stream stream) { Stream = stream; }
        public int Read(byte[] buffer) { var n = Stream.Read(buffer, 0, buffer.Length); return n == 0 ? -1 : n; }
        public void Close() => Stream.Dispose();
    }
    public class FileInputStream : InputStream
    {
        public FileInputStream(string name) : base(Open(name)) { }
        static System.IO.Stream Open(string name) => System.IO.File.Exists(name) ? System.IO.File.OpenRead(name) : throw new FileNotFoundException(name);
    }

    public class OutputStream : Java.Lang.Object
    {
        protected readonly System.IO.Stream Stream;
        protected OutputStream(System.IO.Stream stream) { Stream = stream; }
        public void Write(byte[] buffer, int offset, int count) => Stream.Write(buffer, offset, count);
        public void Close() => Stream.Flush();
    }
    public class FileOutputStream : OutputStream { public FileOutputStream(FileDescriptor fd) : base(fd.Stream) { } }
}

namespace Java.Net
{
    public class UnknownHostException : Java.IO.IOException { public UnknownHostException(string message) : base(message) { } }

    public class InetAddress : Java.Lang.Object
    {
        readonly System.Net.IPAddress _address;
        InetAddress(System.Net.IPAddress address) { _address = address; }
        public static InetAddress GetByAddress(byte[] addr) =>
            addr != null && (addr.Length == 4 || addr.Length == 16) ? new InetAddress(new System.Net.IPAddress(addr)) : throw new UnknownHostException("addr is of illegal length");
        public string HostAddress => _address.ToString();
    }

    public class URL : Java.Lang.Object
    {
        static readonly System.Net.Http.HttpClient Client = new System.Net.Http.HttpClient();
        readonly System.Uri _uri;
        public URL(string spec) { _uri = new System.Uri(spec); }
        public System.IO.Stream OpenStream() => _uri.IsFile ? System.IO.File.OpenRead(_uri.LocalPath) : Client.GetStreamAsync(_uri).GetAwaiter().GetResult();
    }
}

namespace Java.Nio
{
    public sealed class ByteOrder : Java.Lang.Object
    {
        ByteOrder() { }
        public static ByteOrder BigEndian { get; } = new ByteOrder();
        public static ByteOrder LittleEndian { get; } = new ByteOrder();
        public static ByteOrder NativeOrder() => BitConverter.IsLittleEndian ? LittleEndian : BigEndian;
    }
}

namespace Java.Math
{
    public sealed class BigInteger : Java.Lang.Object
    {
        readonly System.Numerics.BigInteger _value;
        BigInteger(System.Numerics.BigInteger value) { _value = value; }
        public static BigInteger ValueOf(long val) => new BigInteger(val);
        /// <summary>Two's complement, big-endian, in the fewest bytes, as Java gives it.</summary>
        public byte[] ToByteArray() => _value.ToByteArray(isUnsigned: false, isBigEndian: true);
    }
}

namespace Java.Util
{
    public sealed class Locale : Java.Lang.Object
    {
        public Locale(string language) : this(language, "") { }
        public Locale(string language, string country) { Language = (language ?? "").ToLowerInvariant(); Country = (country ?? "").ToUpperInvariant(); }
        public string Language { get; }
        public string Country { get; }
        public override string ToString() => Country.Length > 0 ? Language + "_" + Country : Language;
        public override bool Equals(object obj) => obj is Locale l && l.Language == Language && l.Country == Country;
        public override int GetHashCode() => ToString().GetHashCode();
    }
}

namespace Xamarin.Android.Net
{
    /// <summary>The platform's HTTP handler; on this host the managed socket handler does the work.</summary>
    public class AndroidClientHandler : System.Net.Http.HttpClientHandler { }
}
