// Missing from the shipped part: written for the build from its callers. Writes content stream
// operators with their operands.
using System.IO;
using Mivoza.Pdf.Graphics;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core
{
    /// <summary>
    /// Every operand is written before its operator, and every operator is followed by a newline.
    /// For example, MoveTo(s, 10, 20) writes the numbers 10 and 20 through
    /// BookmarkHelper.WriteNumbers, then "m".
    /// </summary>
    internal static class PdfContentWriter
    {
        internal static void MoveTo(Stream stream, double x, double y) => Op(stream, "m", x, y);

        internal static void LineTo(Stream stream, double x, double y) => Op(stream, "l", x, y);

        /// <summary>
        /// Operators that take no operands are written as fixed text. The trailing newline makes
        /// the next operator start on its own line.
        /// </summary>
        internal static void ClosePath(Stream stream) => BookmarkHelper.WriteText(stream, "h\n");

        internal static void FillPath(Stream stream) => BookmarkHelper.WriteText(stream, "f\n");

        internal static void StrokePath(Stream stream) => BookmarkHelper.WriteText(stream, "S\n");

        internal static void SetLineWidth(Stream stream, double width) => Op(stream, "w", width);

        /// <summary>
        /// The colour space name is written exactly as given and nothing is escaped, so the caller
        /// must pass it in the form the stream needs.
        /// </summary>
        internal static void SetFillColorSpace(Stream stream, string colorSpaceName) => BookmarkHelper.WriteText(stream, colorSpaceName + " cs\n");

        internal static void SetStrokeColorSpace(Stream stream, string colorSpaceName) => BookmarkHelper.WriteText(stream, colorSpaceName + " CS\n");

        /// <summary>
        /// Writes count components starting at components[offset], then the fill operator of the
        /// given colour space. Which operator is written therefore depends on the PdfColorSpace
        /// passed in, not on this method.
        /// </summary>
        internal static void SetFillColor(Stream stream, PdfColorSpace colorSpace, double[] components, int offset, int count)
        {
            BookmarkHelper.WriteNumbers(stream, components, offset, count);
            BookmarkHelper.WriteText(stream, colorSpace.FillOperator + "\n");
        }

        /// <summary>
        /// Same steps as SetFillColor, but ends with the colour space's StrokeOperator instead of
        /// its fill operator.
        /// </summary>
        internal static void SetStrokeColor(Stream stream, PdfColorSpace colorSpace, double[] components, int offset, int count)
        {
            BookmarkHelper.WriteNumbers(stream, components, offset, count);
            BookmarkHelper.WriteText(stream, colorSpace.StrokeOperator + "\n");
        }

        /// <summary>
        /// The params array lets callers pass one or two operands. All operands are written first
        /// and the operator last, matching the postfix order of content streams.
        /// </summary>
        private static void Op(Stream stream, string op, params double[] operands)
        {
            BookmarkHelper.WriteNumbers(stream, operands);
            BookmarkHelper.WriteText(stream, op + "\n");
        }
    }
}
