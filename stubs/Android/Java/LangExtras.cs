// Part of the Android stand-in: more of Java.Lang (exceptions, Class, ClassLoader) and Java.Util, as Xamarin.Android binds them.
using System;

namespace Java.Lang
{
    public partial class Throwable : System.Exception, Android.Runtime.IJavaObject
    {
        public Throwable() { }

        public Throwable(string message) : base(message) { }

        /// <summary>
        /// Releases nothing, since there is no Java peer behind the exception.
        /// </summary>
        public void Dispose() { }
    }

    public partial class Exception : Throwable
    {
        public Exception() { }

        public Exception(string message) : base(message) { }
    }

    public partial class RuntimeException : Exception
    {
        public RuntimeException() { }

        public RuntimeException(string message) : base(message) { }
    }

    public partial class IllegalArgumentException : RuntimeException
    {

        public IllegalArgumentException(string message) : base(message) { }
    }

    public partial class IllegalStateException : RuntimeException
    {

        public IllegalStateException(string message) : base(message) { }
    }

    public partial class IndexOutOfBoundsException : RuntimeException
    {

        public IndexOutOfBoundsException(string message) : base(message) { }
    }

    public partial class ClassLoader : Object
    {
    }
}

namespace Java.Util
{
    public partial class Locale : Java.Lang.Object
    {
        Locale(string tag)
        {
            StandInTag = tag;
        }

        string StandInTag { get; }

        public override string ToString() => StandInTag.Replace('-', '_');
    }
}

namespace Android.Runtime
{
    public static partial class CharSequence
    {
        public static Java.Lang.ICharSequence[] ArrayFromStringArray(string[] val) =>
            val == null ? null : Array.ConvertAll(val, s => (Java.Lang.ICharSequence)new Java.Lang.String(s));
    }
}
