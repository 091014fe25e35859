using Android.App;
using Android.Content.PM;
using Android.Support.V7.App;

namespace Telmezo.Droid
{
	/// <summary>
	/// Shows one article and pages between articles. Started from the feeds list, the recent and
	/// saved screens and the widget.
	/// </summary>
	[Activity(Label = "Article", ConfigurationChanges = ConfigChanges.Orientation | ConfigChanges.ScreenSize, Icon = null)]
	public class ArticleActivity : AppCompatActivity
	{
	}
}
