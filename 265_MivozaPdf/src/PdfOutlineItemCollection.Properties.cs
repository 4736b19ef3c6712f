// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfOutlineItemCollection
    {
        internal global::Mivoza.Pdf.PdfFixedDocument DeleteBuilder { get => Document; set => Document = value; }
        internal bool DisconnectOutline { get; set; }
        internal dynamic ExtractProcess { get; set; }
    }
}
