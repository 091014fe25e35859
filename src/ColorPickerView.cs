/*
 * An event argument carrying a picked Color, and the handler signature that receives it.
 */
using System;

using Android.Content;
using Android.Graphics;
using Android.Runtime;
using Android.Util;
using Android.Views;
using Color = Android.Graphics.Color;

namespace Telmezo.Droid 
{
	public class ColorChangedEventArgs : EventArgs
	{
		public Color Color { get; set; }
	}

	public delegate void ColorChangedEventHandler(object sender, ColorChangedEventArgs e);
}
