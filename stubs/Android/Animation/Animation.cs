// Part of the Android stand-in: Android.Animation and Android.Views.Animations: animations keep their values and end as soon as they start (the end is posted to the current SynchronizationContext).
using System;
using System.Threading;

namespace Android.Animation
{
    public interface ITimeInterpolator : Android.Runtime.IJavaObject
    {
        float GetInterpolation(float input);
    }

    public abstract partial class Animator : Java.Lang.Object
    {
        public interface IAnimatorListener : Android.Runtime.IJavaObject
        {
            void OnAnimationStart(Animator animation);

            void OnAnimationEnd(Animator animation);

            void OnAnimationCancel(Animator animation);

            void OnAnimationRepeat(Animator animation);
        }

        readonly System.Collections.Generic.List<IAnimatorListener> listeners = new System.Collections.Generic.List<IAnimatorListener>();
        int run;

        public event EventHandler AnimationStart;

        public event EventHandler AnimationEnd;

        public event EventHandler AnimationCancel;

        public virtual long Duration { get; set; } = 300;

        public virtual long StartDelay { get; set; }

        public virtual bool IsRunning { get; private set; }

        public virtual bool IsStarted => IsRunning;

        public virtual Animator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        public virtual void SetInterpolator(ITimeInterpolator value) { }

        public void AddListener(IAnimatorListener listener) => listeners.Add(listener);

        public void RemoveListener(IAnimatorListener listener) => listeners.Remove(listener);

        public void RemoveAllListeners() => listeners.Clear();

        public virtual void Start()
        {
            IsRunning = true;
            int mine = ++run;
            AnimationStart?.Invoke(this, EventArgs.Empty);
            foreach (var l in listeners.ToArray()) l.OnAnimationStart(this);
            Finish(() => { if (run == mine && IsRunning) End(); });
        }

        internal static void Finish(Action action)
        {
            var context = SynchronizationContext.Current;
            if (context != null) context.Post(_ => action(), null);
            else action();
        }

        protected virtual void OnEnd() { }

        public virtual void End()
        {
            if (!IsRunning) return;
            IsRunning = false;
            OnEnd();
            AnimationEnd?.Invoke(this, EventArgs.Empty);
            foreach (var l in listeners.ToArray()) l.OnAnimationEnd(this);
        }

        public virtual void Cancel()
        {
            if (!IsRunning) return;
            AnimationCancel?.Invoke(this, EventArgs.Empty);
            foreach (var l in listeners.ToArray()) l.OnAnimationCancel(this);
            End();
        }
    }

    public partial class ValueAnimator : Animator
    {
        private protected float[] floats;
        int[] ints;

        public event EventHandler<AnimatorUpdateEventArgs> Update;

        public Java.Lang.Object AnimatedValue { get; private set; }

        public static ValueAnimator OfFloat(params float[] values) => new ValueAnimator { floats = values };

        public static ValueAnimator OfInt(params int[] values) => new ValueAnimator { ints = values };

        public override ValueAnimator SetDuration(long duration)
        {
            Duration = duration;
            return this;
        }

        /// <summary>The end value is reached at once: one update with the last value, then the end.</summary>
        protected override void OnEnd()
        {
            if (floats != null && floats.Length > 0) AnimatedValue = new Java.Lang.String(floats[floats.Length - 1].ToString(System.Globalization.CultureInfo.InvariantCulture));
            if (ints != null && ints.Length > 0) AnimatedValue = new Java.Lang.String(ints[ints.Length - 1].ToString());
            Update?.Invoke(this, new AnimatorUpdateEventArgs(this));
        }

        /// <summary>Stand-in: the last value of the animation.</summary>
        public float StandInEndValue => floats != null && floats.Length > 0 ? floats[floats.Length - 1] : ints != null && ints.Length > 0 ? ints[ints.Length - 1] : 0;

        public partial class AnimatorUpdateEventArgs : EventArgs
        {
            public AnimatorUpdateEventArgs(ValueAnimator animation)
            {
                Animation = animation;
            }

            public ValueAnimator Animation { get; }
        }
    }

    public sealed partial class ObjectAnimator : ValueAnimator
    {
        public Java.Lang.Object Target { get; set; }

        public string PropertyName { get; set; }

        public static ObjectAnimator OfFloat(Java.Lang.Object target, string propertyName, params float[] values)
        {
            return new ObjectAnimator { Target = target, PropertyName = propertyName, floats = values };
        }
    }
}

namespace Android.Views.Animations
{
    public interface IInterpolator : Android.Animation.ITimeInterpolator
    {
    }

    public partial class LinearInterpolator : Java.Lang.Object, IInterpolator
    {
        public float GetInterpolation(float input) => input;
    }

    /// <summary>View animations: Start (called by View.StartAnimation) raises AnimationStart and posts AnimationEnd; Cancel (View.ClearAnimation) ends it.</summary>
    public abstract partial class Animation : Java.Lang.Object
    {
        public interface IAnimationListener : Android.Runtime.IJavaObject
        {
            void OnAnimationStart(Animation animation);

            void OnAnimationEnd(Animation animation);

            void OnAnimationRepeat(Animation animation);
        }

        IAnimationListener listener;
        int run;

        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

        public virtual long Duration { get; set; }

        public virtual long StartOffset { get; set; }

        public virtual bool FillAfter { get; set; }

        public virtual bool FillBefore { get; set; } = true;

        public virtual int RepeatCount { get; set; }

        public virtual IInterpolator Interpolator { get; set; }

        public bool HasStarted { get; private set; }

        public bool HasEnded { get; private set; }

        public void SetAnimationListener(IAnimationListener listener) => this.listener = listener;

        public virtual void Start()
        {
            HasStarted = true;
            HasEnded = false;
            int mine = ++run;
            AnimationStart?.Invoke(this, new AnimationStartEventArgs(this));
            listener?.OnAnimationStart(this);
            Android.Animation.Animator.Finish(() => { if (run == mine) End(); });
        }

        public virtual void StartNow() => Start();

        public virtual void Cancel() => End();

        void End()
        {
            if (!HasStarted || HasEnded) return;
            HasEnded = true;
            AnimationEnd?.Invoke(this, new AnimationEndEventArgs(this));
            listener?.OnAnimationEnd(this);
        }

        public partial class AnimationStartEventArgs : EventArgs
        {
            public AnimationStartEventArgs(Animation animation) { Animation = animation; }

            public Animation Animation { get; }
        }

        public partial class AnimationEndEventArgs : EventArgs
        {
            public AnimationEndEventArgs(Animation animation) { Animation = animation; }

            public Animation Animation { get; }
        }

        public partial class AnimationRepeatEventArgs : EventArgs
        {
            public AnimationRepeatEventArgs(Animation animation) { Animation = animation; }

            public Animation Animation { get; }
        }
    }

    public partial class AlphaAnimation : Animation
    {
        public AlphaAnimation(float fromAlpha, float toAlpha)
        {
            FromAlpha = fromAlpha;
            ToAlpha = toAlpha;
        }

        /// <summary>Stand-in: the alpha values given.</summary>
        public float FromAlpha { get; }

        public float ToAlpha { get; }
    }

    public partial class AnimationUtils : Java.Lang.Object
    {
        /// <summary>The resource is not read: a plain animation that ends at once.</summary>
        public static Animation LoadAnimation(Android.Content.Context context, int id) => new AlphaAnimation(1f, 1f);

        public static long CurrentAnimationTimeMillis() => System.Environment.TickCount64;
    }
}
