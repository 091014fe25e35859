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
        public AppCompatActivity(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

        public virtual ActionBar SupportActionBar => actionBar ?? (actionBar = new ActionBar());

        public virtual void SetSupportActionBar(Android.Support.V7.Widget.Toolbar toolbar) => SupportActionBar.Toolbar = toolbar;

        public virtual void SupportInvalidateOptionsMenu() => InvalidateOptionsMenu();

        public virtual bool OnSupportNavigateUp() => false;
    }

    public partial class ActionBar : Java.Lang.Object
    {
        string title;
        internal bool StandInTitleSet;
        internal Android.Support.V7.Widget.Toolbar Toolbar;

        public string Title { get => title; set { title = value; StandInTitleSet = true; } }
        public string Subtitle { get; set; }
        public bool IsShowing { get; private set; } = true;
        public float Elevation { get; set; }
        public bool StandInHomeAsUp { get; private set; }

        public void SetIcon(int resId) { }
        public void SetIcon(Android.Graphics.Drawables.Drawable icon) { }
        public void SetHomeButtonEnabled(bool enabled) { }
        public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp) => StandInHomeAsUp = showHomeAsUp;
        public void SetDisplayShowHomeEnabled(bool showHome) { }
        public void SetDisplayShowTitleEnabled(bool showTitle) { }
        public void SetHomeAsUpIndicator(int resId) { }
        public void SetBackgroundDrawable(Android.Graphics.Drawables.Drawable d) { }
        public void SetTitle(int resId) => Title = ResourceTable.GetString(resId);
        public void Hide() => IsShowing = false;
        public void Show() => IsShowing = true;
    }

    public partial class AppCompatDialog : Dialog
    {
        public AppCompatDialog(Context context) : base(context) { }
        public AppCompatDialog(Context context, int theme) : base(context, theme) { }
    }

    public partial class AlertDialog : AppCompatDialog
    {
        public AlertDialog(Context context) : base(context) { }
        public AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

        public void SetMessage(string message) => StandInMessage = message;
        public void SetView(View view) => StandInView = view;

        public partial class Builder : Java.Lang.Object
        {
            readonly StandInDialogSpec spec = new StandInDialogSpec();

            public Builder(Context context) { Context = context; }
            public Builder(Context context, int themeResId) { Context = context; }

            public Context Context { get; }

            public Builder SetTitle(string title) { spec.Title = title; return this; }
            public Builder SetTitle(int titleId) { spec.Title = ResourceTable.GetString(titleId); return this; }
            public Builder SetMessage(string message) { spec.Message = message; return this; }
            public Builder SetMessage(int messageId) { spec.Message = ResourceTable.GetString(messageId); return this; }
            public Builder SetIcon(int iconId) { spec.IconId = iconId; return this; }
            public Builder SetIconAttribute(int attrId) { spec.IconId = attrId; return this; }
            public Builder SetView(View view) { spec.View = view; return this; }
            public Builder SetView(int layoutResId) { spec.View = LayoutInflater.From(Context).Inflate(layoutResId, null); return this; }
            public Builder SetCancelable(bool cancelable) { spec.Cancelable = cancelable; return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { spec.Items = items; spec.ItemHandler = handler; return this; }
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Positive, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(ResourceTable.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Negative, text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(ResourceTable.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Neutral, text, handler); return this; }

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
