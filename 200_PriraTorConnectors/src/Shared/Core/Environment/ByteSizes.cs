/*
 * Byte-format choices and binary size constants, each a power of 1,024: Kilo is 2^10, Mega 2^20,
 * Giga 2^30, Tera 2^40.
 */
using System;

namespace PriraTor.Connectors.Shared.Core.Environment
{
    internal enum ByteFormats
    {
        Auto = 0,

        Bytes = 1,

        Kilobytes = 2,

        Megabytes = 3,

        Gigabytes = 4,

        Terabytes = 5,
    }

    internal static class ByteSizes
    {
        public const long Kilo = 1_024L;
        public const long Mega = 1_048_576L;
        public const long Giga = 1_073_741_824L;
        public const long Tera = 1_099_511_627_776L;
    }
}
