// Part of the Android stand-in: Android.Support.V4.App (fragments, FragmentManager run synchronously, pager adapters, DialogFragment).
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Runtime;
using Android.StandIn;
using Android.Views;

namespace Android.Support.V4.App
{
    using View = Android.Views.View;
    public partial class FragmentActivity : Activity
    {
        FragmentManager fm;
        public FragmentActivity() { }
        public virtual FragmentManager SupportFragmentManager => fm ?? (fm = new FragmentManager(this));
        internal FragmentManager StandInFragments => fm;
    }

    public partial class Fragment : Java.Lang.Object
    {
        internal int StandInState;
        internal bool StandInDetached;
        internal ViewGroup StandInContainer;
        internal Bundle StandInSaved;

        public Fragment() { }

        public FragmentActivity Activity { get; internal set; }
        public Context Context => Activity;
        public View View { get; internal set; }
        public FragmentManager FragmentManager { get; internal set; }
        public string Tag { get; internal set; }
        public int Id { get; internal set; }
        public bool IsAdded => Activity != null && FragmentManager != null && !StandInDetached;
        public bool IsRemoving { get; internal set; }
        public bool UserVisibleHint { get; set; } = true;
        public bool HasOptionsMenu { get; private set; }
        public bool MenuVisible { get; private set; } = true;

        public virtual void OnAttach(Context context) { }
        public virtual void OnCreate(Bundle savedInstanceState) { }
        public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;
        public virtual void OnViewCreated(View view, Bundle savedInstanceState) { }
        public virtual void OnActivityCreated(Bundle savedInstanceState) { }
        public virtual void OnStart() { }
        public virtual void OnResume() { }
        public virtual void OnPause() { }
        public virtual void OnStop() { }
        public virtual void OnDestroyView() { }
        public virtual void OnDestroy() { }
        public virtual void OnDetach() { }
        public virtual void OnSaveInstanceState(Bundle outState) { }
        public virtual void OnActivityResult(int requestCode, int resultCode, Intent data) { }
        public virtual void OnRequestPermissionsResult(int requestCode, string[] permissions, Permission[] grantResults) { }
        public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) { }
        public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

        public virtual void SetMenuVisibility(bool menuVisible) => MenuVisible = menuVisible;
        public void SetInitialSavedState(SavedState state) => StandInSaved = state?.State;

        public void StartActivity(Intent intent) => Device.Current.StartActivity(intent, Activity, -1, null);
        public void StartActivityForResult(Intent intent, int requestCode) => Device.Current.StartActivity(intent, Activity, requestCode, this);

        public void RequestPermissions(string[] permissions, int requestCode)
        {
            var granted = permissions.Select(p => Android.Support.V4.Content.ContextCompat.CheckSelfPermission(Activity, p)).ToArray();
            // No permission dialog is shown: each permission is granted unless the device lists it
            // as denied, and the result callback is queued on the UI queue.
            Device.Current.Ui.Enqueue(() => OnRequestPermissionsResult(requestCode, permissions, granted));
        }

        internal virtual void StandInMakeView(LayoutInflater inflater)
        {
            var container = StandInContainer ?? (Id != 0 ? Activity?.FindViewById(Id) as ViewGroup : null);
            var view = OnCreateView(inflater, container, StandInSaved);
            View = view;
            if (view == null) return;
            OnViewCreated(view, StandInSaved);
            if (container != null && view.Parent == null) container.AddView(view);
        }

        internal virtual void StandInStarted() { }
        internal virtual void StandInStopping() { }

        internal virtual void StandInDropView()
        {
            if (View?.Parent is ViewGroup parent) parent.RemoveView(View);
            View = null;
        }

        public partial class SavedState : Java.Lang.Object, IParcelable
        {
            internal SavedState(Bundle state) { State = state; }
            internal Bundle State { get; }
        }
    }

    public partial class FragmentManager : Java.Lang.Object
    {
        internal readonly FragmentActivity Host;
        readonly List<Fragment> fragments = new List<Fragment>();

        internal FragmentManager(FragmentActivity host) { Host = host; }

        public IList<Fragment> Fragments => fragments.ToList();
        public virtual FragmentTransaction BeginTransaction() => new FragmentTransaction(this);
        /// <summary>
        /// Always returns true, whereas the library returns true only when pending transactions
        /// were actually executed.
        /// </summary>
        public virtual bool ExecutePendingTransactions() => true;
        public virtual Fragment FindFragmentByTag(string tag) => tag == null ? null : fragments.LastOrDefault(f => f.Tag == tag);
        /// <summary>
        /// The key stores the fragment's position in this manager's list, so it is -1 for a
        /// fragment the manager does not hold. The library throws in that case, and here the
        /// following GetFragment gives null for it instead.
        /// </summary>
        public virtual void PutFragment(Bundle bundle, string key, Fragment fragment) => bundle.PutInt(key, fragments.IndexOf(fragment));
        public virtual Fragment GetFragment(Bundle bundle, string key)
        {
            var i = bundle.GetInt(key, -1);
            return i >= 0 && i < fragments.Count ? fragments[i] : null;
        }

        public virtual Fragment.SavedState SaveFragmentInstanceState(Fragment f)
        {
            var b = new Bundle();
            f.OnSaveInstanceState(b);
            return new Fragment.SavedState(b);
        }


        internal int HostState
        {
            get
            {
                var a = Host;
                if (a == null || a.StandInDestroyed) return 0;
                if (a.StandInResumed) return 4;
                if (a.StandInStarted) return 3;
                if (a.StandInCreating) return 1;
                return a.StandInCreated ? 2 : 1;
            }
        }

        internal void Add(Fragment f, int containerId, ViewGroup container, string tag)
        {
            if (!fragments.Contains(f)) fragments.Add(f);
            f.FragmentManager = this; f.Activity = Host; f.Id = containerId; f.StandInContainer = container; f.IsRemoving = false;
            if (tag != null) f.Tag = tag;
            f.StandInDetached = false;
            Move(f, HostState);
        }

        internal void Remove(Fragment f)
        {
            f.IsRemoving = true;
            Move(f, 0);
            fragments.Remove(f);
            f.Activity = null;
        }

        internal void Detach(Fragment f)
        {
            if (f.StandInDetached) return;
            f.StandInDetached = true;
            Move(f, Math.Min(1, HostState));
        }

        internal void Attach(Fragment f)
        {
            if (!f.StandInDetached) return;
            f.StandInDetached = false;
            Move(f, HostState);
        }

        internal void Replace(Fragment f, int containerId, string tag)
        {
            foreach (var old in fragments.Where(x => x.Id == containerId && x != f).ToList()) Remove(old);
            Add(f, containerId, null, tag);
        }

        /// <summary>Brings every fragment to the host activity's state (called by the device after each activity step).</summary>
        internal void DispatchState()
        {
            var target = HostState;
            foreach (var f in fragments.ToList()) Move(f, f.StandInDetached ? Math.Min(1, target) : target);
        }

        internal void Move(Fragment f, int target)
        {
            while (f.StandInState < target)
            {
                switch (f.StandInState)
                {
                    case 0: f.OnAttach(Host); f.OnCreate(f.StandInSaved); break;
                    case 1: f.StandInMakeView(LayoutInflater.From(Host)); f.OnActivityCreated(f.StandInSaved); break;
                    case 2: f.OnStart(); f.StandInStarted(); break;
                    case 3: f.OnResume(); break;
                }
                f.StandInState++;
            }
            while (f.StandInState > target)
            {
                switch (f.StandInState)
                {
                    case 4: f.OnPause(); break;
                    case 3: f.StandInStopping(); f.OnStop(); break;
                    case 2: f.OnDestroyView(); f.StandInDropView(); break;
                    case 1: f.OnDestroy(); f.OnDetach(); break;
                }
                f.StandInState--;
            }
        }
    }

    public partial class FragmentTransaction : Java.Lang.Object
    {
        readonly FragmentManager fm;
        readonly List<Action> ops = new List<Action>();
        bool committed;

        internal FragmentTransaction(FragmentManager fm) { this.fm = fm; }

        public FragmentTransaction Add(int containerViewId, Fragment fragment) => Add(containerViewId, fragment, null);
        public FragmentTransaction Add(int containerViewId, Fragment fragment, string tag) { ops.Add(() => fm.Add(fragment, containerViewId, null, tag)); return this; }
        public FragmentTransaction Add(Fragment fragment, string tag) => Add(0, fragment, tag);
        internal FragmentTransaction Add(ViewGroup container, Fragment fragment, string tag) { ops.Add(() => fm.Add(fragment, container?.Id ?? 0, container, tag)); return this; }
        public FragmentTransaction Replace(int containerViewId, Fragment fragment) => Replace(containerViewId, fragment, null);
        public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) { ops.Add(() => fm.Replace(fragment, containerViewId, tag)); return this; }
        public FragmentTransaction Remove(Fragment fragment) { ops.Add(() => fm.Remove(fragment)); return this; }
        public FragmentTransaction Attach(Fragment fragment) { ops.Add(() => fm.Attach(fragment)); return this; }
        public FragmentTransaction Detach(Fragment fragment) { ops.Add(() => fm.Detach(fragment)); return this; }

        public int Commit()
        {
            if (committed) throw new InvalidOperationException("commit already called");
            committed = true;
            var run = ops.ToList();
            Device.Current.Run(() => { foreach (var op in run) op(); });
            // Always returns 0, whereas the library returns the back stack entry id, or a negative
            // number when the transaction was not added to the back stack.
            return 0;
        }

        /// <summary>
        /// Both variants take the same path as Commit. Commit here makes no state-loss check, so
        /// the variants behave identically.
        /// </summary>
        public int CommitAllowingStateLoss() => Commit();
        public void CommitNowAllowingStateLoss() => Commit();
    }

    public partial class DialogFragment : Fragment
    {
        bool dismissing;
        int theme;

        public DialogFragment() { }

        public Dialog Dialog { get; private set; }
        public bool ShowsDialog { get; set; } = true;

        /// <summary>
        /// The style argument is ignored and only the theme is kept, whereas the library also
        /// applies the style (for example, no title).
        /// </summary>
        public void SetStyle(int style, int theme) { this.theme = theme; }
        public virtual Dialog OnCreateDialog(Bundle savedInstanceState) => new Dialog(Activity, theme);
        public virtual void OnDismiss(IDialogInterface dialog) { }

        public int Show(FragmentTransaction transaction, string tag) { transaction.Add(this, tag); return transaction.Commit(); }

        public virtual void Dismiss() => Device.Current.Run(() =>
        {
            if (dismissing) return;
            dismissing = true;
            Dialog?.Dismiss();
            FragmentManager?.Remove(this);
            dismissing = false;
        });

        internal override void StandInMakeView(LayoutInflater inflater)
        {
            if (!ShowsDialog) { base.StandInMakeView(inflater); return; }
            var dialog = OnCreateDialog(StandInSaved);
            Dialog = dialog;
            dialog.StandInOnDismiss = () => { OnDismiss(dialog); if (!dismissing && Dialog == dialog) Dismiss(); };
            View = OnCreateView(inflater, null, StandInSaved);
            if (View != null) { OnViewCreated(View, StandInSaved); dialog.SetContentView(View); }
        }

        internal override void StandInStarted() => Dialog?.Show();

        internal override void StandInStopping()
        {
            var d = Dialog;
            if (d == null) return;
            var hook = d.StandInOnDismiss;
            d.StandInOnDismiss = null; d.Dismiss(); d.StandInOnDismiss = hook;
        }

        internal override void StandInDropView()
        {
            if (Dialog != null) Dialog.StandInOnDismiss = null;
            Dialog = null;
            View = null;
        }
    }

    /// <summary>What both fragment pager adapters share: the pending transaction, the primary page and the page views.</summary>
    public abstract class StandInFragmentPager : Android.Support.V4.View.PagerAdapter
    {
        internal readonly FragmentManager fm;
        internal FragmentTransaction cur;
        internal Fragment primary;

        internal StandInFragmentPager(FragmentManager fm) { this.fm = fm; }

        public override void SetPrimaryItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var f = @object as Fragment;
            if (f == primary) return;
            if (primary != null) { primary.SetMenuVisibility(false); primary.UserVisibleHint = false; }
            if (f != null) { f.SetMenuVisibility(true); f.UserVisibleHint = true; }
            primary = f;
        }

        public override void FinishUpdate(ViewGroup container)
        {
            if (cur == null) return;
            var t = cur; cur = null;
            t.CommitNowAllowingStateLoss();
        }

        public override bool IsViewFromObject(View view, Java.Lang.Object @object) => ((Fragment)@object).View == view;
    }

    public abstract partial class FragmentPagerAdapter : StandInFragmentPager
    {

        public FragmentPagerAdapter(FragmentManager fm) : base(fm) { }

        public abstract Fragment GetItem(int position);
        public virtual long GetItemId(int position) => position;

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            cur = cur ?? fm.BeginTransaction();
            var name = "android:switcher:" + container.Id + ":" + GetItemId(position);
            var f = fm.FindFragmentByTag(name);
            if (f != null) cur.Attach(f);
            else { f = GetItem(position); cur.Add(container, f, name); }
            if (f != primary) { f.SetMenuVisibility(false); f.UserVisibleHint = false; }
            return f;
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            cur = cur ?? fm.BeginTransaction();
            cur.Detach((Fragment)@object);
        }
    }

    public abstract partial class FragmentStatePagerAdapter : StandInFragmentPager
    {
        protected internal readonly List<Fragment.SavedState> mSavedState = new List<Fragment.SavedState>();
        protected internal readonly List<Fragment> mFragments = new List<Fragment>();

        public FragmentStatePagerAdapter(FragmentManager fm) : base(fm) { }

        public abstract Fragment GetItem(int position);

        public override Java.Lang.Object InstantiateItem(ViewGroup container, int position)
        {
            if (mFragments.Count > position && mFragments[position] != null) return mFragments[position];
            cur = cur ?? fm.BeginTransaction();
            var f = GetItem(position);
            if (mSavedState.Count > position && mSavedState[position] != null) f.SetInitialSavedState(mSavedState[position]);
            while (mFragments.Count <= position) mFragments.Add(null);
            f.SetMenuVisibility(false); f.UserVisibleHint = false;
            mFragments[position] = f;
            cur.Add(container, f, null);
            return f;
        }

        public override void RestoreState(IParcelable state, Java.Lang.ClassLoader loader)
        {
            if (state != null) { mSavedState.Clear(); mFragments.Clear(); }
            foreach (var key in (state as Bundle)?.KeySet().Where(k => k.StartsWith("f")) ?? new string[0])
            {
                int i = int.Parse(key.Substring(1));
                while (mFragments.Count <= i) mFragments.Add(null);
                mFragments[i] = fm.GetFragment((Bundle)state, key);
                mFragments[i]?.SetMenuVisibility(false);
            }
        }

        public override void DestroyItem(ViewGroup container, int position, Java.Lang.Object @object)
        {
            var f = (Fragment)@object;
            cur = cur ?? fm.BeginTransaction();
            if (position >= 0)
            {
                while (mSavedState.Count <= position) mSavedState.Add(null);
                mSavedState[position] = f.IsAdded ? fm.SaveFragmentInstanceState(f) : null;
                mFragments[position] = null; // as on a device: out of range throws
            }
            cur.Remove(f);
        }
    }
}

namespace Android.Support.V4.Content
{
    public static partial class ContextCompat
    {
        public static int GetColor(Context context, int id) => Android.Content.Res.Resources.ColorOf(id);
        public static Android.Graphics.Drawables.Drawable GetDrawable(Context context, int id) => Android.Content.Res.Resources.DrawableOf(id);
        /// <summary>
        /// Any permission not listed as denied counts as granted, and so does every permission when
        /// no device is current.
        /// </summary>
        public static Permission CheckSelfPermission(Context context, string permission) => Device.Current?.DeniedPermissions.Contains(permission) == true ? Permission.Denied : Permission.Granted;
    }

    public partial class FileProvider : Android.Content.ContentProvider
    {
        /// <summary>
        /// The URI is built from the authority and the file's name alone. The library maps the file
        /// through the provider's configured paths and throws for a file outside them.
        /// </summary>
        public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file) => Android.Net.Uri.Parse("content://" + authority + "/" + System.IO.Path.GetFileName(file.Path));
    }
}

namespace Android.Content
{
    public abstract partial class ContentProvider : Java.Lang.Object { }
}
