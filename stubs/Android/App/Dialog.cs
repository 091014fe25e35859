// Part of the Android stand-in: Android.App dialogs (Dialog, AlertDialog with its Builder, ProgressDialog), framework fragments.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public enum DialogFragmentStyle { Normal = 0, NoTitle = 1, NoFrame = 2, NoInput = 3 }

    public partial class Dialog : Java.Lang.Object, IDialogInterface
    {
        internal string StandInTitle, StandInMessage;
        internal View StandInView;
        internal string[] StandInItems;
        internal EventHandler<DialogClickEventArgs> StandInItemHandler;
        internal readonly List<(int Which, string Label, EventHandler<DialogClickEventArgs> Handler)> StandInButtons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();
        internal Action StandInOnDismiss;
        Window window;
        bool created;

        public Dialog(Context context) : this(context, 0) { }
        public Dialog(Context context, int themeResId) { Context = context; }

        public Context Context { get; }
        public Window Window => window ?? (window = new Window(null));
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        public virtual void SetTitle(string title) => StandInTitle = title;
        public virtual void SetTitle(int titleId) => StandInTitle = ResourceTable.GetString(titleId);
        public virtual void SetContentView(View view) => StandInView = view;
        public virtual void SetContentView(int layoutResID) => StandInView = LayoutInflater.From(Context).Inflate(layoutResID, null);
        public View FindViewById(int id) => StandInView?.FindViewById(id);
        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public void SetCancelable(bool flag) => Cancelable = flag;
        public void SetCanceledOnTouchOutside(bool cancel) { }

        protected virtual void OnCreate(Bundle savedInstanceState) { }
        protected virtual void OnStart() { }
        protected virtual void OnStop() { }

        internal void StandInEnsureCreated()
        {
            if (created) return;
            created = true;
            OnCreate(null);
        }

        public virtual void Show() => Device.Current.Run(() =>
        {
            if (IsShowing) return;
            StandInEnsureCreated();
            OnStart();
            IsShowing = true;
            Device.Current.ShowDialog(this);
            ShowEvent?.Invoke(this, EventArgs.Empty);
        });

        public virtual void Dismiss() => Device.Current?.Run(() =>
        {
            if (!IsShowing) return;
            IsShowing = false;
            Device.Current.HideDialog(this);
            OnStop();
            DismissEvent?.Invoke(this, EventArgs.Empty);
            StandInOnDismiss?.Invoke();
        });

        public virtual void Cancel()
        {
            Device.Current?.Run(() => CancelEvent?.Invoke(this, EventArgs.Empty));
            Dismiss();
        }

        public virtual void Hide() => Dismiss();

        internal void StandInPress(int which, int itemIndex)
        {
            if (itemIndex >= 0) StandInItemHandler?.Invoke(this, new DialogClickEventArgs(itemIndex));
            else foreach (var b in StandInButtons) if (b.Which == which) b.Handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        }
    }

    /// <summary>What both AlertDialog builders keep until Create.</summary>
    internal sealed class StandInDialogSpec
    {
        internal string Title, Message;
        internal View View;
        internal int IconId;
        internal bool Cancelable = true;
        internal string[] Items;
        internal EventHandler<DialogClickEventArgs> ItemHandler;
        internal readonly List<(int, string, EventHandler<DialogClickEventArgs>)> Buttons = new List<(int, string, EventHandler<DialogClickEventArgs>)>();

        internal void SetButton(int which, string label, EventHandler<DialogClickEventArgs> handler)
        {
            Buttons.RemoveAll(b => b.Item1 == which);
            Buttons.Add((which, label, handler));
        }

        internal void ApplyTo(Dialog d)
        {
            d.StandInTitle = Title; d.StandInMessage = Message; d.StandInView = View;
            d.StandInItems = Items; d.StandInItemHandler = ItemHandler;
            d.StandInButtons.Clear(); d.StandInButtons.AddRange(Buttons);
            d.SetCancelable(Cancelable);
        }
    }

    public partial class AlertDialog : Dialog
    {
        public AlertDialog(Context context) : base(context) { }
        public AlertDialog(Context context, int themeResId) : base(context, themeResId) { }

        public override void SetTitle(string title) => StandInTitle = title;
        public void SetMessage(string message) => StandInMessage = message;
        public void SetView(View view) => StandInView = view;
        public void SetIcon(int resId) { }
        public void SetButton(int whichButton, string text, EventHandler<DialogClickEventArgs> handler)
        {
            StandInButtons.RemoveAll(b => b.Which == whichButton);
            StandInButtons.Add((whichButton, text, handler));
        }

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
            public Builder SetIcon(Android.Graphics.Drawables.Drawable icon) { return this; }
            public Builder SetIconAttribute(int attrId) { spec.IconId = attrId; return this; }
            public Builder SetView(View view) { spec.View = view; return this; }
            public Builder SetView(int layoutResId) { spec.View = LayoutInflater.From(Context).Inflate(layoutResId, null); return this; }
            public Builder SetCancelable(bool cancelable) { spec.Cancelable = cancelable; return this; }
            public Builder SetItems(string[] items, EventHandler<DialogClickEventArgs> handler) { spec.Items = items; spec.ItemHandler = handler; return this; }
            public Builder SetItems(int itemsId, EventHandler<DialogClickEventArgs> handler) => SetItems(ResourceTable.GetStringArray(itemsId), handler);
            public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Positive, text, handler); return this; }
            public Builder SetPositiveButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetPositiveButton(ResourceTable.GetString(textId), handler);
            public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Negative, text, handler); return this; }
            public Builder SetNegativeButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNegativeButton(ResourceTable.GetString(textId), handler);
            public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs> handler) { spec.SetButton(DialogButtonType.Neutral, text, handler); return this; }
            public Builder SetNeutralButton(int textId, EventHandler<DialogClickEventArgs> handler) => SetNeutralButton(ResourceTable.GetString(textId), handler);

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

    public partial class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
        public ProgressDialog(Context context, int theme) : base(context, theme) { }
        public bool Indeterminate { get; set; } = true;
        public int Max { get; set; } = 100;
        public int Progress { get; set; }
        public void SetProgressStyle(ProgressDialogStyle style) { }
        public static ProgressDialog Show(Context context, string title, string message)
        {
            var d = new ProgressDialog(context);
            d.SetTitle(title); d.SetMessage(message); d.Show();
            return d;
        }
    }

    public enum ProgressDialogStyle { Spinner = 0, Horizontal = 1 }

    public partial class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        public Activity Activity { get; internal set; }
        public View View { get; internal set; }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroy() { }
    }

    public partial class DialogFragment : Fragment
    {
        public Dialog Dialog { get; internal set; }
        public void SetStyle(int style, int theme) { }
        public virtual void Dismiss() => Dialog?.Dismiss();
    }
}
