// Part of the Android stand-in: Android.Text.Method (movement and transformation methods; plain markers here).
using System;

namespace Android.Text.Method
{
    public interface IMovementMethod : Android.Runtime.IJavaObject
    {
    }

    public interface ITransformationMethod : Android.Runtime.IJavaObject
    {
    }

    public partial class BaseMovementMethod : Java.Lang.Object, IMovementMethod
    {
    }

    public partial class ScrollingMovementMethod : BaseMovementMethod
    {
    }

    /// <summary>Lets the device's link command reach the ClickableSpans of a TextView that has it.</summary>
    public partial class LinkMovementMethod : ScrollingMovementMethod
    {
        static IMovementMethod instance;

        public static IMovementMethod Instance => instance ??= new LinkMovementMethod();
    }

    public partial class ReplacementTransformationMethod : Java.Lang.Object, ITransformationMethod
    {
    }

    public partial class PasswordTransformationMethod : ReplacementTransformationMethod
    {
    }
}
