// Missing from the shipped part: written for the build from its callers. The little-endian
// reader that the font metric and GIF parsers construct over their stream.
using System.IO;

namespace Mivoza.Pdf.NetStandard
{
    internal class TreeNodeInfo : GroupContext
    {
        internal TreeNodeInfo(Stream stream)
            : base(stream)
        {
        }
    }
}
