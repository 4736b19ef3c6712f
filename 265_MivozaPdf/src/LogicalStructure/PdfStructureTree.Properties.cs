// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.LogicalStructure
{
    partial class PdfStructureTree
    {
        internal global::Mivoza.Pdf.NETStandard.XRefResolver XRefHolder { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfNumberTree ParentTree { get; set; }
    }
}
