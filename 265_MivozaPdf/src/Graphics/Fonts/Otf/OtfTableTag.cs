// Missing from the shipped part: written for the build from its callers. An OpenType table tag
// (the four tag bytes as a big-endian number); it converts to and from the number the tables
// store.
using System;

namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    internal readonly struct OtfTableTag : IEquatable<OtfTableTag>
    {
        internal static readonly OtfTableTag Avar = new OtfTableTag(0x61766172); // 'avar'
        internal static readonly OtfTableTag Cbdt = new OtfTableTag(0x43424454); // 'CBDT'
        internal static readonly OtfTableTag Cblc = new OtfTableTag(0x43424C43); // 'CBLC'
        internal static readonly OtfTableTag Colr = new OtfTableTag(0x434F4C52); // 'COLR'
        internal static readonly OtfTableTag Cpal = new OtfTableTag(0x4350414C); // 'CPAL'
        internal static readonly OtfTableTag Dsig = new OtfTableTag(0x44534947); // 'DSIG'
        internal static readonly OtfTableTag Gsub = new OtfTableTag(0x47535542); // 'GSUB'
        internal static readonly OtfTableTag Kern = new OtfTableTag(0x6B65726E); // 'kern'
        internal static readonly OtfTableTag Loca = new OtfTableTag(0x6C6F6361); // 'loca'
        internal static readonly OtfTableTag Svg = new OtfTableTag(0x53564720); // 'SVG '

        private readonly int value;

        internal OtfTableTag(int value)
        {
            this.value = value;
        }

        public static implicit operator int(OtfTableTag tag) => tag.value;

        public static implicit operator OtfTableTag(int value) => new OtfTableTag(value);

        public bool Equals(OtfTableTag other) => other.value == value;

        public override bool Equals(object obj) => obj is OtfTableTag other && Equals(other);

        public override int GetHashCode() => value;

        public override string ToString() => new string(new[] { (char)((value >> 24) & 0xFF), (char)((value >> 16) & 0xFF), (char)((value >> 8) & 0xFF), (char)(value & 0xFF) });
    }
}
