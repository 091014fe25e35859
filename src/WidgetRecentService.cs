/*
 * Binding this service returns a new WidgetRecentAdapter built on the application context. The
 * bind permission and Exported=false restrict which callers can bind it.
 */
using Android.App;
using Android.Content;
using Android.Widget;
using Android.Support.V4.Content;
using Android.Text;
using Android.OS;


namespace Telmezo.Droid
{
	[Service(Permission = Android.Manifest.Permission.BindRemoteviews, Exported = false)]
	public class WidgetRecentService : RemoteViewsService
	{
		public override IRemoteViewsFactory OnGetViewFactory (Intent intent)
		{
			return new WidgetRecentAdapter(ApplicationContext);
		}
	}
}
