// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class RegistryEditor
    {
        internal RegistryEditor() { }
        internal global::Mivoza.Pdf.Annotations.PdfScreenAnnotation DisconnectDomain { get; set; }
        internal global::Mivoza.Pdf.NETStandard.TemplateScope EnableBookmark { get; set; }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject CosAction { get; set; }
        internal RegistryEditor(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
    }
}
