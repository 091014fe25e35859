/*
 * A clickable span whose tap runs whatever Click action is assigned; when Click is null the tap
 * does nothing.
 */
using System;
using Android.App;

using Android.OS;
using Android.Text;
using Android.Text.Style;
using Android.Views;

namespace Telmezo.Droid
{
	public class CustomURLSpan : ClickableSpan
	{
		public Android.App.Activity CurrentActivity { get; set; }

		public Action<Android.Views.View> Click;
		private string URL { get; set; }

		public CustomURLSpan() { }

		public CustomURLSpan(string URL, Android.App.Activity CurrentActivity)
		{
			this.URL = URL;
			this.CurrentActivity = CurrentActivity;
		}

		public override void OnClick(View widget)
		{
			Click?.Invoke(widget);
		}
	}
}
