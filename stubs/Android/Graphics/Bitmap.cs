// Part of the Android stand-in: Android.Graphics.Bitmap and BitmapFactory: a bitmap is the image's bytes with the size read from its header.
using System;
using System.IO;

namespace Android.Graphics
{
    public sealed partial class Bitmap : Java.Lang.Object
    {
        byte[] bytes;

        internal Bitmap(byte[] bytes, int width, int height)
        {
            this.bytes = bytes;
            Width = width;
            Height = height;
        }

        public int Width { get; }

        public int Height { get; }

        public bool IsRecycled { get; private set; }

        public void Recycle()
        {
            IsRecycled = true;
            bytes = null;
        }

        /// <summary>Writes the image's bytes (a bitmap made here, not decoded, writes nothing).</summary>
        public bool Compress(CompressFormat format, int quality, Stream stream)
        {
            if (IsRecycled)
            {
                throw new Java.Lang.IllegalStateException("Can't compress a recycled bitmap");
            }
            if (bytes != null)
            {
                // Writes the decoded file's bytes unchanged, ignoring format and quality; Android
                // re-encodes the pixels.
                stream.Write(bytes, 0, bytes.Length);
            }
            return true;
        }

        public static Bitmap CreateBitmap(int width, int height, Config config)
        {
            if (width <= 0 || height <= 0)
            {
                throw new Java.Lang.IllegalArgumentException("width and height must be > 0");
            }
            // Ignores config and holds no pixels, so Compress writes nothing for this bitmap;
            // Android allocates a width-by-height pixel buffer.
            return new Bitmap(null, width, height);
        }

        public sealed partial class Config : Java.Lang.Object
        {
            public static readonly Config Argb8888 = new Config();
        }

        public sealed partial class CompressFormat : Java.Lang.Object
        {
            public static readonly CompressFormat Jpeg = new CompressFormat();
        }

        /// <summary>Width and height from a PNG, GIF or JPEG header; null for other bytes.</summary>
        internal static Bitmap FromBytes(byte[] b)
        {
            if (b == null)
            {
                return null;
            }
            if (b.Length >= 24 && b[0] == 0x89 && b[1] == 'P' && b[2] == 'N' && b[3] == 'G')
            {
                return new Bitmap(b, (b[16] << 24) | (b[17] << 16) | (b[18] << 8) | b[19], (b[20] << 24) | (b[21] << 16) | (b[22] << 8) | b[23]);
            }
            if (b.Length >= 10 && b[0] == 'G' && b[1] == 'I' && b[2] == 'F')
            {
                return new Bitmap(b, b[6] | (b[7] << 8), b[8] | (b[9] << 8));
            }
            if (b.Length >= 4 && b[0] == 0xFF && b[1] == 0xD8)
            {
                int i = 2;
                while (i + 9 < b.Length)
                {
                    if (b[i] != 0xFF)
                    {
                        i++;
                        continue;
                    }
                    int marker = b[i + 1];
                    if (marker == 0xFF || marker == 0x01 || (marker >= 0xD0 && marker <= 0xD7))
                    {
                        i += marker == 0xFF ? 1 : 2;
                        continue;
                    }
                    if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
                    {
                        return new Bitmap(b, (b[i + 7] << 8) | b[i + 8], (b[i + 5] << 8) | b[i + 6]);
                    }
                    if (marker == 0xD9 || marker == 0xDA)
                    {
                        break;
                    }
                    i += 2 + ((b[i + 2] << 8) | b[i + 3]);
                }
            }
            return null;
        }
    }

    public partial class BitmapFactory : Java.Lang.Object
    {
        public static Bitmap DecodeStream(Stream stream)
        {
            if (stream == null)
            {
                return null;
            }
            var memory = new MemoryStream();
            stream.CopyTo(memory);
            // Reads only the size from a PNG, GIF or JPEG header and decodes no pixels; WebP or
            // BMP, which Android decodes, give null here.
            return Bitmap.FromBytes(memory.ToArray());
        }

        public static Bitmap DecodeFile(string pathName) => File.Exists(pathName) ? Bitmap.FromBytes(File.ReadAllBytes(pathName)) : null;

    }
}
