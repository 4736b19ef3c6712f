// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content
{
    partial class PdfFormXObjectVisualObject
    {
        // The base class's type field, which Type reads.
        internal global::Mivoza.Pdf.Content.PdfVisualObjectType _type { get => type; set => type = value; }
        internal int SortControl { get; set; }
    }
}
