// Missing from the shipped part: written for the build from its callers. Token writers used by
// the Cos objects' Write methods.
using System.Globalization;
using System.IO;
using Mivoza.Pdf.NETStandard;

namespace Mivoza.Pdf.Core.Cos
{
    internal static class PdfWriteHelper
    {
        internal static void WriteAToken(Stream stream, string token) => BookmarkHelper.WriteText(stream, token);

        /// <summary>Writes the number followed by a space.</summary>
        internal static void WriteUInt(Stream stream, long value) => BookmarkHelper.WriteText(stream, value.ToString(CultureInfo.InvariantCulture) + " ");
    }
}
