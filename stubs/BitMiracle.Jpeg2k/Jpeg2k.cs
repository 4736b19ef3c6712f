// Stand-in for BitMiracle's Jpeg2k library (paid, licence key required, not served for use here).
// Only the members that Mivoza.Pdf's JPEG 2000 decoders call. The licence check stays in force:
// LicenseManager.SetLicense accepts no key, so a JPEG 2000 image can't be decoded through it and
// the decoders' callers see the same failure as with an unlicensed copy.
using System;
using System.Collections.Generic;
using System.IO;

namespace BitMiracle.Jpeg2k
{
    public static class LicenseManager
    {
        public static void SetLicense(string key, string owner)
        {
            throw new InvalidOperationException("Jpeg2k: no valid licence key.");
        }
    }

    public enum J2kColorSpace
    {
        Unknown,
        Srgb,
        Gray,
        Cmyk
    }

    public sealed class J2kOpenOptions
    {
        public bool IgnoreColorInformation { get; set; }
    }

    public sealed class J2kDecodingOptions
    {
        public bool UpsampleComponents { get; set; }
    }

    public sealed class J2kComponentInfo
    {
    }

    public sealed class J2kPixels
    {
        private readonly int[] values;

        public J2kPixels(int[] values)
        {
            this.values = values;
        }

        public int Count => values.Length;

        public int this[int index] => values[index];
    }

    public sealed class J2kComponent
    {
        private readonly int[] values;

        public J2kComponent(int[] values)
        {
            this.values = values;
        }

        public J2kPixels GetPixels() => new J2kPixels(values);
    }

    public sealed class J2kImageData
    {
        public IList<J2kComponent> Components { get; } = new List<J2kComponent>();
    }

    public sealed class J2kImage : IDisposable
    {
        public J2kImage(Stream stream) : this(stream, new J2kOpenOptions())
        {
        }

        public J2kImage(Stream stream, J2kOpenOptions options)
        {
            // Reached only after SetLicense, which never succeeds here.
            throw new InvalidOperationException("Jpeg2k: no valid licence key.");
        }

        public int Width { get; }

        public int Height { get; }

        public J2kColorSpace ColorSpace { get; }

        public IList<J2kComponentInfo> ComponentsInfo { get; } = new List<J2kComponentInfo>();

        public J2kImageData Decode(J2kDecodingOptions options) => throw new InvalidOperationException("Jpeg2k: no valid licence key.");

        public void Dispose()
        {
        }
    }
}
