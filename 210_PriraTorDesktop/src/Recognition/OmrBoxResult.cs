/*
 * Holds one box's text, its rectangle, and whether it starts a new line.
 */
using System.Drawing;

namespace PriraTor.Desktop.Recognition
{
    internal struct OmrBoxResult
    {
        internal bool NewLine;
        internal Rectangle Area;
        internal string Text;
    }
}
