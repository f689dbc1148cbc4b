// Stand-in for the Android platform: the Java interop base types (Java.Lang, Java.IO) as plain .NET types.
using System;
using Android.Runtime;

namespace Java.Lang
{
    /// <summary>Base of every Java-bound type: disposable, with its Java class and a string conversion.</summary>
    public partial class Object : IJavaObject, IDisposable
    {
        public Object()
        {
        }

        /// <summary>
        /// The handle and ownership arguments are ignored, unlike Xamarin.Android, which wraps the
        /// given JNI reference.
        /// </summary>
        public Object(IntPtr handle, JniHandleOwnership transfer)
        {
        }

        /// <summary>
        /// Always zero in this stub, unlike Xamarin.Android, where a live object's Handle is its
        /// JNI reference.
        /// </summary>
        public IntPtr Handle => IntPtr.Zero;

        public Class Class => new Class(GetType());

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
        }

        public static implicit operator Object(string value) => value == null ? null : new String(value);
    }

    public sealed class Class : Object
    {
        private readonly Type _type;

        public Class(Type type)
        {
            _type = type;
        }

        /// <summary>The Java class name, which Xamarin derives from the .NET type name.</summary>
        public string Name => _type.FullName;
    }

    public sealed class String : Object
    {
        private readonly string _value;

        public String(string value)
        {
            _value = value;
        }

        public override string ToString() => _value;

        public override bool Equals(object obj) => obj is String other && other._value == _value;

        public override int GetHashCode() => _value?.GetHashCode() ?? 0;
    }

    public class Throwable : System.Exception
    {
        public Throwable()
        {
        }

        public Throwable(string message) : base(message)
        {
        }

        public Throwable(string message, System.Exception cause) : base(message, cause)
        {
        }

        public void PrintStackTrace() => Console.Error.WriteLine(ToString());
    }

    public class Exception : Throwable
    {
        public Exception()
        {
        }

        public Exception(string message) : base(message)
        {
        }

        public Exception(string message, System.Exception cause) : base(message, cause)
        {
        }
    }
}

namespace Java.IO
{
    public class IOException : Java.Lang.Exception
    {
        public IOException(string message) : base(message)
        {
        }
    }
}
