// Part of the Android stand-in: Android.Graphics.Color as Xamarin.Android binds it (an ARGB value).
using System;
using System.Collections.Generic;

namespace Android.Graphics
{
    public partial struct Color : IEquatable<Color>
    {
        readonly int argb;

        public Color(int argb) { this.argb = argb; }

        public Color(int r, int g, int b, int a) : this(Pack(a, r, g, b)) { }

        static int Pack(int a, int r, int g, int b) => ((a & 255) << 24) | ((r & 255) << 16) | ((g & 255) << 8) | (b & 255);

        public byte R => (byte)(argb >> 16);
        public byte G => (byte)(argb >> 8);
        public byte B => (byte)argb;

        public int ToArgb() => argb;

        public static implicit operator int(Color c) => c.argb;

        public static bool operator ==(Color a, Color b) => a.argb == b.argb;
        public static bool operator !=(Color a, Color b) => a.argb != b.argb;
        public bool Equals(Color other) => argb == other.argb;
        public override bool Equals(object obj) => obj is Color c && c.argb == argb;
        public override int GetHashCode() => argb;
        public override string ToString() => "#" + argb.ToString("X8");

        public static Color Argb(int alpha, int red, int green, int blue) => new Color(red, green, blue, alpha);

        static readonly Dictionary<string, uint> Names = new Dictionary<string, uint>(StringComparer.OrdinalIgnoreCase)
        {
            ["black"] = 0xFF000000, ["darkgray"] = 0xFF444444, ["darkgrey"] = 0xFF444444, ["gray"] = 0xFF888888,
            ["grey"] = 0xFF888888, ["lightgray"] = 0xFFCCCCCC, ["lightgrey"] = 0xFFCCCCCC, ["white"] = 0xFFFFFFFF,
            ["red"] = 0xFFFF0000, ["green"] = 0xFF00FF00, ["blue"] = 0xFF0000FF, ["yellow"] = 0xFFFFFF00,
            ["cyan"] = 0xFF00FFFF, ["magenta"] = 0xFFFF00FF, ["aqua"] = 0xFF00FFFF, ["fuchsia"] = 0xFFFF00FF,
            ["lime"] = 0xFF00FF00, ["maroon"] = 0xFF800000, ["navy"] = 0xFF000080, ["olive"] = 0xFF808000,
            ["purple"] = 0xFF800080, ["silver"] = 0xFFC0C0C0, ["teal"] = 0xFF008080, ["transparent"] = 0,
        };

        /// <summary>"#RRGGBB", "#AARRGGBB" or a colour name; anything else throws, as on Android.</summary>
        public static Color ParseColor(string colorString)
        {
            // HexNumber also allows leading and trailing spaces, so "# 12345" parses here, while
            // Android throws.
            if (colorString != null && colorString.StartsWith("#") && (colorString.Length == 7 || colorString.Length == 9)
                && uint.TryParse(colorString.Substring(1), System.Globalization.NumberStyles.HexNumber, null, out uint v))
            {
                return new Color(unchecked((int)(colorString.Length == 7 ? v | 0xFF000000 : v)));
            }
            if (colorString != null && Names.TryGetValue(colorString, out uint named))
            {
                return new Color(unchecked((int)named));
            }
            throw new Java.Lang.IllegalArgumentException("Unknown color");
        }

        public static Color Black => new Color(unchecked((int)0xFF000000));
        public static Color White => new Color(-1);
    }
}
