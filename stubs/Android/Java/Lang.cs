// Part of the Android stand-in: the Java object model as Xamarin.Android binds it (Java.Lang), only what the app uses.
using System;

namespace Java.Lang
{
    public interface ICharSequence
    {
    }

    public interface IRunnable
    {
        void Run();
    }

    /// <summary>Base of every bound Java type; here a plain managed object.</summary>
    public class Object : IDisposable, Android.Runtime.IJavaObject
    {
        public Object() { }

        public Object(IntPtr handle, Android.Runtime.JniHandleOwnership transfer) { }

        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// Releases nothing, since there is no Java peer behind the object.
        /// </summary>
        protected virtual void Dispose(bool disposing) { }

        /// <summary>
        /// Wraps the int in a private Boxed object rather than the Java.Lang.Integer that
        /// Xamarin.Android makes; only ToString gives its value back.
        /// </summary>
        public static implicit operator Object(int value) => new Boxed(value);
    }

    sealed class Boxed : Object
    {
        readonly object value;

        public Boxed(object value)
        {
            this.value = value;
        }

        public override string ToString() => value.ToString();
    }

    public sealed class String : Object, ICharSequence
    {
        readonly string value;

        public String(string value)
        {
            this.value = value ?? "";
        }

        public override string ToString() => value;
    }

    public class Runnable : Object, IRunnable
    {
        readonly Action action;

        public Runnable(Action action)
        {
            this.action = action;
        }

        public virtual void Run() => action?.Invoke();
    }
}

namespace Android.Runtime
{
    public interface IJavaObject : IDisposable
    {
    }

    public enum JniHandleOwnership
    {
        DoNotTransfer = 0,
    }

    [AttributeUsage(AttributeTargets.Assembly)]
    public sealed class ResourceDesignerAttribute : Attribute
    {
        public ResourceDesignerAttribute(string fullName)
        {
            FullName = fullName;
        }

        public string FullName { get; }

        public bool IsApplication { get; set; }
    }
}

namespace Android.Util
{
    /// <summary>The attributes of an element being inflated.</summary>
    public interface IAttributeSet
    {
    }
}
