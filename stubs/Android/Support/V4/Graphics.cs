// Part of the Android stand-in: Android.Support.V4.Graphics (+Drawable) and Android.Support.V4.Content.Res, which the app only names in using lines.
namespace Android.Support.V4.Graphics
{
    public sealed partial class ColorUtils : Java.Lang.Object
    {
    }
}

namespace Android.Support.V4.Graphics.Drawable
{
    public partial class DrawableCompat : Java.Lang.Object
    {
    }
}

namespace Android.Support.V4.Content.Res
{
    public partial class ResourcesCompat : Java.Lang.Object
    {
    }
}
