// Missing from the shipped part: written for the build from its callers. The buffered, seekable
// reader over the file stream that the second PDF reader (PageContext) parses.
using System.IO;

namespace Mivoza.Pdf.NETStandard
{
    internal partial class GroupFactory : PdfBufferedStream
    {
        internal GroupFactory(Stream stream)
            : base(stream)
        {
        }
    }
}
