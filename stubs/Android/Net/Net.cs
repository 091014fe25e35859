// Part of the Android stand-in: Android.Net (Uri, ConnectivityManager following Device.Online).
using System;
using Android.StandIn;

namespace Android.Net
{
    public partial class Uri : Java.Lang.Object
    {
        readonly string text;
        Uri(string text) { this.text = text; }
        public static Uri Parse(string uriString) => new Uri(uriString);
        public static Uri FromFile(Java.IO.File file) => new Uri("file://" + file.AbsolutePath);
        public override string ToString() => text;
    }

    public partial class NetworkInfo : Java.Lang.Object
    {
        internal NetworkInfo(bool connected) { IsConnected = connected; }
        public bool IsConnected { get; }
    }

    public partial class ConnectivityManager : Java.Lang.Object
    {
        /// <summary>
        /// Never null: offline gives a disconnected NetworkInfo, where Android returns null when no
        /// network is active.
        /// </summary>
        public NetworkInfo ActiveNetworkInfo => new NetworkInfo(Device.Current == null || Device.Current.Online);
    }
}
