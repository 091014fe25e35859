// Part of the Android stand-in: Android.Animation and Android.Views.Animations: animations keep their values and end as soon as they start (the end is posted to the current SynchronizationContext).
using System;
using System.Threading;

namespace Android.Animation
{
    public interface ITimeInterpolator : Android.Runtime.IJavaObject
    {
    }

}

namespace Android.Views.Animations
{

    /// <summary>View animations: Start (called by View.StartAnimation) raises AnimationStart and posts AnimationEnd; Cancel (View.ClearAnimation) ends it.</summary>
    public abstract partial class Animation : Java.Lang.Object
    {
        public interface IAnimationListener : Android.Runtime.IJavaObject
        {

        }


        public event EventHandler<AnimationStartEventArgs> AnimationStart;

        public event EventHandler<AnimationEndEventArgs> AnimationEnd;

        public event EventHandler<AnimationRepeatEventArgs> AnimationRepeat;

        public virtual long Duration { get; set; }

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
}
