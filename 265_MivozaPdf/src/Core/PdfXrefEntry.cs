// Missing from the shipped part: written for the build from its callers. One entry of the
// cross-reference table: 'n' (in use, at Offset), 'o' (in the object stream numbered Offset) or
// 'f' (free), the generation (or index within the object stream), and the object once loaded.
using Mivoza.Pdf.Core.Cos;

namespace Mivoza.Pdf.Core
{
    internal sealed class PdfXrefEntry
    {
        internal PdfXrefEntry(long offset, int generation, char type)
        {
            Offset = offset;
            Generation = generation;
            Type = type;
        }

        internal PdfXrefEntry(PdfXrefEntry entry)
            : this(entry.Offset, entry.Generation, entry.Type)
        {
            ReferencedObject = entry.ReferencedObject;
        }

        internal long Offset { get; set; }

        internal int Generation { get; set; }

        internal char Type { get; set; }

        internal PdfCosObject ReferencedObject { get; set; }
    }
}
