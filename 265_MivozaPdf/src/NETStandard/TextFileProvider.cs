// Missing from the shipped part: written for the build from its callers. The buffered, seekable
// reader over the file stream that the PDF reader parses.
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class TextFileProvider : Mivoza.Pdf.NETStandard.PdfBufferedStream
    {
        internal TextFileProvider(Stream stream)
            : base(stream)
        {
        }
    }
}
