// Missing from the shipped part: written for the build from its callers.
// The content-stream operators write through Stream extension calls; they forward to BookmarkHelper.
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal static class StreamWriteExtensions
    {
        internal static System.Collections.Generic.List<string> DeleteBuilder(this string text, Mivoza.Pdf.Graphics.PdfFont font, Mivoza.Pdf.Graphics.PdfStringLayoutOptions options) => PackageStream.SplitLines(text, font, options);
        internal static void WriteText(this Stream stream, string text) => BookmarkHelper.WriteText(stream, text);
        internal static void WriteNumbers(this Stream stream, params double[] values) => BookmarkHelper.WriteNumbers(stream, values);
        internal static void WriteNumbers(this Stream stream, double[] values, int count) => BookmarkHelper.WriteNumbers(stream, values, count);
        internal static void DeleteBuilder(this Stream stream, long[] values) => BookmarkHelper.WriteIntegers(stream, values);
        internal static void DeleteBuilder(this Stream stream, int value) => BookmarkHelper.WriteIntegers(stream, value);
        internal static void DeleteBuilder(this Stream stream, long value) => BookmarkHelper.WriteIntegers(stream, new long[] { value });
    }
}
