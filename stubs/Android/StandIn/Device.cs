// Part of the Android stand-in: the device (boot, screen and touch). Filled by the runtime work.
using System;

namespace Android.StandIn
{
    public partial class Device
    {
        public static void ReportCrash(Exception e)
        {
            Console.Error.WriteLine("CRASH on the UI thread: " + e);
        }
    }
}
