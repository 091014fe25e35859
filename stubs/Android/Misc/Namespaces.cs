// Part of the Android stand-in: namespaces the app only names in using lines (Webkit, Media, Print, Drm, Gestures), each with one real type, empty.
namespace Android.Webkit
{
    public partial class URLUtil : Java.Lang.Object
    {
    }
}

namespace Android.Media
{
    public partial class MediaScannerConnection : Java.Lang.Object
    {
    }
}

namespace Android.Print
{
    public sealed partial class PrintManager : Java.Lang.Object
    {
    }
}

namespace Android.Drm
{
    public partial class DrmManagerClient : Java.Lang.Object
    {
    }
}

namespace Android.Gestures
{
    public partial class Gesture : Java.Lang.Object
    {
    }
}
