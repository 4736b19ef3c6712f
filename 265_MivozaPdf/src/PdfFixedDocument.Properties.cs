// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf
{
    partial class PdfFixedDocument
    {
        /// <summary>The COS file of the document (its Root is the catalog).</summary>
        internal global::Mivoza.Pdf.Core.PdfFile CosDocument => DisableMenuItem;
        internal global::Mivoza.Pdf.Core.Security.PdfSecurityHandler securityHandler { get; set; }
        internal global::Mivoza.Pdf.DigitalSignatures.PdfDocumentSecurityStore documentSecurityStore { get; set; }
        internal byte[] ID { get; set; }
        internal dynamic CosStructToStructElement { get; set; }
        internal dynamic visualObjectToStructureElementCache { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary CosDictionary { get; set; }
        internal int FreeSolution { get; set; }
    }
}
