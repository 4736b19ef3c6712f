// Missing from the shipped part: written for the build from its callers. The content token
// writer under the names that this part of the library uses; the work is BookmarkHelper's.
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal static class FunctionScope
    {
        internal static void WriteText(Stream stream, string text) => Mivoza.Pdf.NETStandard.BookmarkHelper.WriteText(stream, text);

        internal static void WriteNumbers(Stream stream, params double[] values) => Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(stream, values);

        internal static void WriteNumbers(Stream stream, double[] values, int offset, int count) => Mivoza.Pdf.NETStandard.BookmarkHelper.WriteNumbers(stream, values, offset, count);

        internal static void QuoteVector(Stream stream, long[] values) => Mivoza.Pdf.NETStandard.BookmarkHelper.WriteIntegers(stream, values);
    }
}
