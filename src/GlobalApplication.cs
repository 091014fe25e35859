/*
 * Application subclass that logs start-up and starts App Center Analytics and Crashes when the
 * process creates it. It also offers a fire-and-forget upload of the app version with a token.
 */
using Android.App;
using Android.Runtime;

namespace Telmezo.Droid
{
    // You can specify additional application information in this attribute
    [Application(Debuggable=false)]
	public class GlobalApplication : Application
	{
		/// <summary>
		/// Android uses this handle constructor to create the managed wrapper for the application.
		/// </summary>
		public GlobalApplication(System.IntPtr handle, JniHandleOwnership transfer) : base(handle, transfer)
		{

		}

		public override void OnCreate()
		{
			base.OnCreate();

			Android.Util.Log.Debug("Telmezo", "Starting Application");

			Microsoft.AppCenter.AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Microsoft.AppCenter.Analytics.Analytics), typeof(Microsoft.AppCenter.Crashes.Crashes));
		}

		/// <summary>
		/// Because this is async void, GetToken carries on without waiting, and any exception from
		/// the upload is swallowed.
		/// </summary>
		public static async void RecordAnalytics(string Token)
		{
			string Version = "Android " + Context.PackageManager.GetPackageInfo(Context.PackageName, 0).VersionName;
			Android.Util.Log.Debug("Telmezo", "Running version " + Version);
			try
			{
				await Service.Instance.UpdateAnalytics(Token, Version);
			}
			catch { }
		}
	}
}
