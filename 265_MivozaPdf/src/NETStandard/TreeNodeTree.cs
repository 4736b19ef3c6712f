/*
 * Table type with no fields or reading code; its constructor only sets the tag constant.
 */
using Mivoza.Pdf.Graphics.Fonts.Otf;

namespace Mivoza.Pdf.NETStandard
{
    internal class TreeNodeTree : OtfTable
    {
        internal TreeNodeTree()
        {
            tag = 0x47444546;
        }
    }
}
