// Part of the Android stand-in: Android.Util (Log writes to standard error; TypedValue at density 1; DisplayMetrics).
using System;

namespace Android.Util
{

    public sealed partial class Log : Java.Lang.Object
    {
        static readonly object Gate = new object();

        static int Write(string level, string tag, string msg, Exception tr = null)
        {
            string line = level + "/" + tag + ": " + msg + (tr != null ? "\n" + tr : "");
            lock (Gate)
            {
                // Goes to standard error here, not to Android's log buffer.
                Console.Error.WriteLine(line);
            }
            return line.Length;
        }

        public static int Debug(string tag, string msg) => Write("D", tag, msg);
    }

    public enum ComplexUnitType
    {
        Dip = 1,
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;

        public float ScaledDensity { get; set; } = 1;

        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;

    }
}
