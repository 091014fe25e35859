// Part of the Android stand-in: Android.Support.V7.App (AppCompatActivity, ActionBar, AlertDialog).
using System;
using Android.App;
using Android.Content;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android.Support.V7.App
{
    using View = Android.Views.View;
    public partial class AppCompatActivity : Android.Support.V4.App.FragmentActivity
    {
        ActionBar actionBar;
        public AppCompatActivity() { }

        public virtual ActionBar SupportActionBar => actionBar ?? (actionBar = new ActionBar());

        public virtual void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar.Toolbar = toolbar;

    }

    public partial class ActionBar : Java.Lang.Object
    {
        string title;
        internal bool StandInTitleSet;
        internal Android.Support.V7.Widget.Toolbar Toolbar;

        public string Title { get => title; set { title = value; StandInTitleSet = true; } }
        public bool StandInHomeAsUp { get; private set; }

        /// <summary>
        /// SetIcon and SetHomeButtonEnabled do nothing in this stub, while the library's action bar
        /// shows the icon and makes the home button clickable.
        /// </summary>
        public void SetIcon(int resId) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => StandInHomeAsUp = showHomeAsUp;
    }

    public partial class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
    }

    public partial class AlertDialog : AppCompatDialog
    {
        public AlertDialog(Context context) : base(context) { }


        public partial class Builder : Java.Lang.Object
        {
            readonly StandInDialogSpec spec = new StandInDialogSpec();

            public Builder(Context context) { Context = context; }

            public Context Context { get; }

            public Builder SetTitle(string title) { spec.Title = title; return this; }
            public Builder SetView(View view) { spec.View = view; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Positive, text, handler); return this; }
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Negative, text, handler); return this; }

            public AlertDialog Create()
            {
                var d = new AlertDialog(Context);
                spec.ApplyTo(d);
                return d;
            }

            public AlertDialog Show()
            {
                var d = Create();
                d.Show();
                return d;
            }
        }
    }
}
