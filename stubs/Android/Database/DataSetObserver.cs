// Part of the Android stand-in: Android.Database.DataSetObserver.
namespace Android.Database
{
    public abstract partial class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
    }
}
