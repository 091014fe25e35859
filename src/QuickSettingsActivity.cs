/*
 * A handler signature for panel click events. It reuses ColorChangedEventArgs, so each handler
 * receives a Color along with the sender.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.Res;
using Android.Media;
using Android.Net;
using Android.OS;
using Android.Provider;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V7.App;
using Android.Text;
using Android.Text.Method;
using Android.Views;
using Android.Widget;
using SearchView = Android.Support.V7.Widget.SearchView;
using Android.Graphics;
using static Android.Support.V7.Widget.Toolbar;

using Environment = System.Environment;

namespace Telmezo.Droid
{
	public delegate void PanelClickedEventHandler(object sender, ColorChangedEventArgs e);
}
