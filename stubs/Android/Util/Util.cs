// Part of the Android stand-in: Android.Util (Log writes to standard error; TypedValue at density 1; DisplayMetrics).
using System;

namespace Android.Util
{
    public enum LogPriority
    {
        Verbose = 2,
        Debug = 3,
        Info = 4,
        Warn = 5,
        Error = 6,
        Assert = 7,
    }

    public sealed partial class Log : Java.Lang.Object
    {
        static readonly object Gate = new object();

        static int Write(string level, string tag, string msg, Exception tr = null)
        {
            string line = level + "/" + tag + ": " + msg + (tr != null ? "\n" + tr : "");
            lock (Gate)
            {
                Console.Error.WriteLine(line);
            }
            return line.Length;
        }

        public static int Verbose(string tag, string msg) => Write("V", tag, msg);
        public static int Verbose(string tag, string msg, Java.Lang.Throwable tr) => Write("V", tag, msg, tr);
        public static int Debug(string tag, string msg) => Write("D", tag, msg);
        public static int Debug(string tag, string msg, Java.Lang.Throwable tr) => Write("D", tag, msg, tr);
        public static int Info(string tag, string msg) => Write("I", tag, msg);
        public static int Info(string tag, string msg, Java.Lang.Throwable tr) => Write("I", tag, msg, tr);
        public static int Warn(string tag, string msg) => Write("W", tag, msg);
        public static int Warn(string tag, string msg, Java.Lang.Throwable tr) => Write("W", tag, msg, tr);
        public static int Error(string tag, string msg) => Write("E", tag, msg);
        public static int Error(string tag, string msg, Java.Lang.Throwable tr) => Write("E", tag, msg, tr);
        public static int Wtf(string tag, string msg) => Write("A", tag, msg);
        public static bool IsLoggable(string tag, LogPriority level) => true;
    }

    public enum ComplexUnitType
    {
        Px = 0,
        Dip = 1,
        Sp = 2,
        Pt = 3,
        In = 4,
        Mm = 5,
    }

    public partial class DisplayMetrics : Java.Lang.Object
    {
        public float Density { get; set; } = 1;

        public float ScaledDensity { get; set; } = 1;

        public int WidthPixels { get; set; } = 1080;

        public int HeightPixels { get; set; } = 1920;

        public float Xdpi { get; set; } = 160;

        public float Ydpi { get; set; } = 160;
    }

    public partial class TypedValue : Java.Lang.Object
    {
        public int Data;
        public int ResourceId;
        public int Type;

        public static float ApplyDimension(ComplexUnitType unit, float value, DisplayMetrics metrics)
        {
            switch (unit)
            {
                case ComplexUnitType.Dip: return value * (metrics?.Density ?? 1);
                case ComplexUnitType.Sp: return value * (metrics?.ScaledDensity ?? 1);
                case ComplexUnitType.Pt: return value * (metrics?.Xdpi ?? 160) / 72;
                case ComplexUnitType.In: return value * (metrics?.Xdpi ?? 160);
                case ComplexUnitType.Mm: return value * (metrics?.Xdpi ?? 160) / 25.4f;
                default: return value;
            }
        }
    }
}
