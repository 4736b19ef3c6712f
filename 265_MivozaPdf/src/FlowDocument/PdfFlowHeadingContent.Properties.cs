// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowHeadingContent
    {
        internal dynamic CopyPlugin { get; set; }
        internal dynamic DestinationName { get; set; }
        internal global::Mivoza.Pdf.LogicalStructure.PdfStructureElement structureElement { get; set; }
        internal dynamic formattedContent { get; set; }
        internal int[] HeadingCategory { get; set; } = new int[6];
        internal dynamic TextContent { get; set; }
        internal dynamic FormattedNumberString { get; set; }
        internal string UniqueName { get; set; }
        internal global::Mivoza.Pdf.FlowDocument.PdfFlowHeadingContent ParentHeading { get; set; }
        internal global::Mivoza.Pdf.PdfPage ParentPage { get; set; }
    }
}
