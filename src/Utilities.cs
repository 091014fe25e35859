/*
 * Static helpers for views. They convert dp to pixels, optionally scaled by
 * Global.GetCardSizeValue(). They download images into Bitmaps, with a MemoryCache-backed variant
 * and an ImageView loader, both built on GetImageBitmapFromUrl. They also pick a font size from a
 * size name.
 */
using Android.Graphics;
using System;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Support.V4.App;
using Android.Content.Res;
using Android.Text;
using Android.Text.Method;
using Android.Text.Style;
using Android.Text.Util;
using Android.Views;
using Android.Runtime;
using Android.Content;
using System.Net.Http;
using System.Net.Http.Headers;
using Newtonsoft.Json;
using ModernHttpClient;
using Microsoft.AppCenter.Crashes;
using System.Threading.Tasks;
using Android.Gms.Auth.Api;
using Android.Gms.Auth.Api.SignIn;
using Android.Gms.Common;
using Android.Gms.Common.Apis;
using Android.Preferences;

namespace Telmezo.Droid
{
	public static class Utilities
	{
		#region "UTILITY METHODS"
		public static int DpsToPixels(double dps, Android.Content.Context context)
		{
			// Figure out how many pixels we have per density-independant pixel
			double logicalDensity = 1;
			try
			{
				// Any failure reading the density, such as a null context, leaves the factor at 1.
				logicalDensity = context.Resources.DisplayMetrics.Density;
			}
			catch {}

			// Convert the dps to pixels based on density scale
			int Pixels = (int)(dps * logicalDensity + 0.5);
			// Adding 0.5 and then truncating rounds the result: 10 dp at density 2.625 gives
			// 26.75, so 26.
			return Pixels;
		}

		public static async void LoadImage(string URL, ImageView ItemContainer)
		{

			// Check to make sure we have a valid URL and image container
			if (ItemContainer != null && !String.IsNullOrEmpty(URL))
			{
				Bitmap imageBitmap = await GetImageBitmapFromUrl(URL);

				if (imageBitmap != null)
				{
					// Posting to the application's synchronization context runs SetImageBitmap on
					// the main thread.
					Android.App.Application.SynchronizationContext.Post(_ => {ItemContainer.SetImageBitmap(imageBitmap);}, null);
				}
			}
		}

		public static async System.Threading.Tasks.Task<Bitmap> GetImageBitmapFromUrlAndCache(string url)
		{
			// Check to see if this is in our cache
			string ImageKey = "image:" + url;
			if (MemoryCache.Cache.Exists(ImageKey))
			{
				return (Bitmap)MemoryCache.Cache.Get(ImageKey);
			}

			Bitmap image = await GetImageBitmapFromUrl(url);
			try
			{
				// A failure to store is ignored, and the downloaded image is still returned.
				MemoryCache.Cache.Store(ImageKey, image);
			}
			catch {}

			return image;
		}

		public static async System.Threading.Tasks.Task<Bitmap> GetImageBitmapFromUrl(string url)
		{

			Bitmap image = null;

			using (var client = new HttpClient(new ModernHttpClient.NativeMessageHandler()))
			{
				try
				{
					using (var response = await client.GetAsync(url))
					{
						// A non-success status or any exception within the request leaves image
						// null, so callers receive null rather than an exception.
						if (response.IsSuccessStatusCode)
						{
							image = BitmapFactory.DecodeStream(response.Content.ReadAsStreamAsync().Result);
						}
					}
				}
				catch{ }
			}
	
			return image;
		}

		public static float TextSize(string Size)
		{
			float FinalSize = 12;
			// Matches are exact and case-sensitive: small gives 10, large 14, verylarge 16, and
			// anything else, including null, stays 12 before scaling by the card size value.
			if (Size == "small") { FinalSize = FinalSize - 2; }
			if (Size == "large") { FinalSize = FinalSize + 2; }
			if (Size == "verylarge") { FinalSize = FinalSize + 4; }
			return Convert.ToSingle(FinalSize * Global.GetCardSizeValue());
		}

		#endregion

		#region "SETTINGS/PREFS METHODS"

		public static int DpsToPixels(double dps, bool scale, Android.Content.Context context)
		{
			int Pixels = DpsToPixels(dps, context);
			if (scale)
			{
				// Math.Round rounds halves to even. For example, 10 dp at density 2 gives 20 px,
				// and a card size value of 1.125 gives 22.5, which becomes 22.
				return Convert.ToInt32(Math.Round(Pixels * Global.GetCardSizeValue()));
			} else
			{
				return Pixels;
			}
		}
		#endregion
	}
}
