// Part of the Android stand-in: Android.App dialogs (Dialog, AlertDialog with its Builder, ProgressDialog), framework fragments.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.OS;
using Android.StandIn;
using Android.Views;

namespace Android.App
{
    public enum DialogFragmentStyle { NoFrame = 2 }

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
        /// <summary>
        /// themeResId is not used in this stub, while Android's Dialog applies that theme to the
        /// dialog's window.
        /// </summary>
        public Dialog(Context context, int themeResId) { Context = context; }

        public Context Context { get; }
        public Window Window => window ?? (window = new Window(null));
        public bool IsShowing { get; private set; }
        public bool Cancelable { get; private set; } = true;

        public event EventHandler DismissEvent;
        public event EventHandler CancelEvent;
        public event EventHandler ShowEvent;

        public virtual void SetTitle(string title) => StandInTitle = title;
        public virtual void SetContentView(View view) => StandInView = view;
        public void SetCancelable(bool flag) => Cancelable = flag;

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

        public override void SetTitle(string title) => StandInTitle = title;
        public void SetMessage(string message) => StandInMessage = message;

        public partial class Builder : Java.Lang.Object
        {
            readonly StandInDialogSpec spec = new StandInDialogSpec();

            public Builder(Context context) { Context = context; }

            public Context Context { get; }

            public Builder SetTitle(string title) { spec.Title = title; return this; }
            public Builder SetMessage(string message) { spec.Message = message; return this; }
            /// <summary>
            /// The attribute id is kept in the spec, but ApplyTo copies no icon to the dialog, so
            /// no icon appears here. Android's builder resolves the theme attribute to a drawable
            /// and shows it beside the title.
            /// </summary>
            public Builder SetIconAttribute(int attrId) { spec.IconId = attrId; return this; }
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

    public partial class ProgressDialog : AlertDialog
    {
        public ProgressDialog(Context context) : base(context) { }
    }

    public partial class Fragment : Java.Lang.Object
    {
        public Fragment() { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
    }

    public partial class DialogFragment : Fragment
    {
    }
}
