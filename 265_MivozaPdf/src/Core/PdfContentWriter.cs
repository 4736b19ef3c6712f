// Missing from the shipped part: written for the build from its callers. Writes content stream
// operators with their operands.
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core
{
    internal static class PdfContentWriter
    {
        internal static void MoveTo(Stream stream, double x, double y) => Op(stream, "m", x, y);

        internal static void LineTo(Stream stream, double x, double y) => Op(stream, "l", x, y);

        internal static void ClosePath(Stream stream) => BookmarkHelper.SortCommand(stream, "h\n");

        internal static void FillPath(Stream stream) => BookmarkHelper.SortCommand(stream, "f\n");

        internal static void StrokePath(Stream stream) => BookmarkHelper.SortCommand(stream, "S\n");

        internal static void SetLineWidth(Stream stream, double width) => Op(stream, "w", width);

        internal static void SetFillColorSpace(Stream stream, string colorSpaceName) => BookmarkHelper.SortCommand(stream, colorSpaceName + " cs\n");

        internal static void SetStrokeColorSpace(Stream stream, string colorSpaceName) => BookmarkHelper.SortCommand(stream, colorSpaceName + " CS\n");

        internal static void SetFillColor(Stream stream, PdfColorSpace colorSpace, double[] components, int offset, int count)
        {
            BookmarkHelper.ExtractProcess(stream, components, offset, count);
            BookmarkHelper.SortCommand(stream, colorSpace.ShowAddin + "\n");
        }

        internal static void SetStrokeColor(Stream stream, PdfColorSpace colorSpace, double[] components, int offset, int count)
        {
            BookmarkHelper.ExtractProcess(stream, components, offset, count);
            BookmarkHelper.SortCommand(stream, colorSpace.OrderTemplate + "\n");
        }

        private static void Op(Stream stream, string op, params double[] operands)
        {
            BookmarkHelper.ExtractProcess(stream, operands);
            BookmarkHelper.SortCommand(stream, op + "\n");
        }
    }
}
