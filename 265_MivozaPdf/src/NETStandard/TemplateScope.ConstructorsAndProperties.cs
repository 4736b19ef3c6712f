// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class TemplateScope
    {
        internal TemplateScope() { }
        internal TemplateScope(global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject BatchBuildIcon { get; set; }
    }
}
namespace Mivoza.Pdf.NETStandard
{
    partial class TemplateScope
    {
        internal global::Mivoza.Pdf.NETStandard.ToolboxInvoker DeleteBuilder { get; set; }
        internal string ExtractProcess { get; set; }
        internal bool DisconnectOutline { get; set; }
        internal double SortGroup { get; set; }
    }
}
