/*
 * For each widget id it is given, builds the recent-articles widget's RemoteViews, binds its list
 * to WidgetRecentService with that id, sets one template intent that opens ArticleActivity, and
 * pushes the views to the widget manager.
 */
using Android.App;
using Android.Appwidget;
using Android.Content;
using Android.Widget;

namespace Telmezo.Droid
{
	/// <summary>
	/// The recent-articles home-screen widget. Each update binds the widget's list to
	/// WidgetRecentService and sets the pending-intent template that each row's fill-in intent
	/// completes to open ArticleActivity.
	/// </summary>
	[BroadcastReceiver(Label = "Telmezo Recent Articles", Name = "com.fenvodex.telmezo.WidgetRecentProvider")]
	[IntentFilter(new[] { "android.appwidget.action.APPWIDGET_UPDATE" })]
	[MetaData("android.appwidget.provider", Resource = "@xml/widget_recent_provider")]
	public class WidgetRecentProvider : AppWidgetProvider
	{
		public override void OnUpdate(Context context, AppWidgetManager appWidgetManager, int[] appWidgetIds)
		{
			foreach (int appWidgetId in appWidgetIds)
			{
				Intent serviceIntent = new Intent(context, typeof(WidgetRecentService));
				serviceIntent.PutExtra(AppWidgetManager.ExtraAppwidgetId, appWidgetId);

				RemoteViews views = new RemoteViews(context.PackageName, Resource.Layout.widget_recent);
				views.SetRemoteAdapter(Resource.Id.widget_recent_list, serviceIntent);

				Intent articleIntent = new Intent(context, typeof(ArticleActivity));
				// Every widget uses request code 0 and the same extra-less intent, so all share
				// one PendingIntent; tapping a row merges that row's fill-in extras into it.
				PendingIntent template = PendingIntent.GetActivity(context, 0, articleIntent, PendingIntentFlags.UpdateCurrent);
				views.SetPendingIntentTemplate(Resource.Id.widget_recent_list, template);

				// Changes made to views take effect on the widget only once pushed here.
				appWidgetManager.UpdateAppWidget(appWidgetId, views);
			}
			base.OnUpdate(context, appWidgetManager, appWidgetIds);
		}
	}
}
