/*
 * Holds the bounds, recognised text and a list of integer contents for one cell. Clone copies the
 * Contents list so the copy and the original can change it independently, while the other members
 * are copied member by member.
 */
using System.Collections.Generic;
using System.Drawing;

namespace PriraTor.Core.LineItems
{
    internal class CellRecognitionResults
    {
        internal CellRecognitionResults Clone()
        {
            var clone = (CellRecognitionResults) MemberwiseClone();
            clone.Contents = new List<int>(Contents);
            return clone;
        }

        internal Rectangle Dimensions { get; set; }

        internal string Text { get; set; } = string.Empty;

        internal List<int> Contents { get; set; } = new List<int>(5);
    }
}
