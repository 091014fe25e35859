// Part of the Android stand-in: Android.App activities and the application (lifecycle driven by Android.StandIn.Device).
using System;
using System.Threading;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public enum Result { Canceled = 0, Ok = -1 }

    public partial class Application : ContextWrapper
    {
        public Application() { }
        public Application(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
        public static Context Context { get; internal set; }
        public static SynchronizationContext SynchronizationContext { get; internal set; }
        public virtual void OnCreate() { }
    }

    public partial class Activity : ContextThemeWrapper
    {
        internal bool StandInCreating, StandInCreated, StandInStarted, StandInResumed, StandInDestroyed;
        internal View StandInContent;
        internal IMenu StandInOptionsMenu;
        internal Activity StandInResultTo;
        internal Android.Support.V4.App.Fragment StandInResultFragment;
        internal int StandInRequestCode = -1;
        internal Result StandInResultCode = Result.Canceled;
        internal Intent StandInResultData;
        internal View StandInFocus;
        Window window;
        string title;

        public Activity() { }

        public virtual Intent Intent { get; set; }
        public bool IsFinishing { get; internal set; }
        public virtual View CurrentFocus => StandInFocus;
        public virtual Window Window => window ?? (window = new Window(this));
        public virtual MenuInflater MenuInflater => new MenuInflater(this);
        public override LayoutInflater LayoutInflater => LayoutInflater.From(this);

        public virtual string Title
        {
            get
            {
                if (title != null) return title;
                // When no title was set, this reads the Label of the class's ActivityAttribute by
                // reflection rather than from a manifest, so a class without the attribute gives
                // null.
                var a = (ActivityAttribute)Attribute.GetCustomAttribute(GetType(), typeof(ActivityAttribute));
                return a?.Label;
            }
            set { title = value; }
        }

        public virtual void SetContentView(int layoutResID) => SetContentView(LayoutInflater.From(this).Inflate(layoutResID, null));

        public virtual void SetContentView(View view) => StandInContent = view;

        public virtual View FindViewById(int id) => StandInContent?.FindViewById(id);

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnRestart() { }
        protected virtual void OnResume() { }
        protected virtual void OnPostResume() { }
        protected virtual void OnPause() { }
        protected virtual void OnStop() { }
        protected virtual void OnDestroy() { }
        protected virtual void OnSaveInstanceState(Bundle outState) { }
        protected virtual void OnActivityResult(int requestCode, Result resultCode, Intent data) { }

        public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
        public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
        public virtual void OnBackPressed() => Finish();

        internal void StandInCreate(Bundle b) => OnCreate(b);
        internal void StandInStart() => OnStart();
        internal void StandInRestart() => OnRestart();
        internal void StandInResume() { OnResume(); OnPostResume(); }
        internal void StandInPause() => OnPause();
        internal void StandInStop() => OnStop();
        internal void StandInDestroy() => OnDestroy();
        internal void StandInResult(int requestCode, Result resultCode, Intent data) => OnActivityResult(requestCode, resultCode, data);

        public virtual void Finish() => Device.Current.Finish(this);

        public void SetResult(Result resultCode, Intent data) { StandInResultCode = resultCode; StandInResultData = data; }

        public virtual void StartActivityForResult(Intent intent, int requestCode) => Device.Current.StartActivity(intent, this, requestCode, null);

        /// <summary>
        /// Both animation ids are ignored here. Android's OverridePendingTransition sets the enter
        /// and exit animations for the transition that follows a StartActivity or Finish call.
        /// </summary>
        public virtual void OverridePendingTransition(int enterAnim, int exitAnim) { }

    }

    public partial class Service : ContextWrapper
    {
        public Service() { }
        public virtual void OnCreate() { }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public string Icon { get; set; }
        public string Theme { get; set; }
        public bool MainLauncher { get; set; }
        public bool NoHistory { get; set; }
        public SoftInput WindowSoftInputMode { get; set; }
        public ConfigChanges ConfigurationChanges { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ApplicationAttribute : Attribute
    {
        public bool Debuggable { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed partial class ServiceAttribute : Attribute
    {
        public string Permission { get; set; }
        public bool Exported { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions) { Actions = actions; }
        public string[] Actions { get; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed partial class MetaDataAttribute : Attribute
    {
        public MetaDataAttribute(string name) { Name = name; }
        public string Name { get; }
        public string Resource { get; set; }
    }

    [Flags]
    public enum PendingIntentFlags { UpdateCurrent = 134217728 }

    public partial class PendingIntent : Java.Lang.Object
    {
        PendingIntent(Intent intent) { Intent = intent; }
        internal Intent Intent { get; }
        /// <summary>
        /// Context, requestCode and flags are ignored, and every call builds a new PendingIntent
        /// around the given intent. Android instead returns an existing matching PendingIntent
        /// where there is one, and with UpdateCurrent it replaces that intent's extras with the new
        /// ones.
        /// </summary>
        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags) => new PendingIntent(intent);
    }
}

namespace Android.Views
{
    public partial class ContextThemeWrapper : ContextWrapper
    {
        public ContextThemeWrapper() { }
    }
}
