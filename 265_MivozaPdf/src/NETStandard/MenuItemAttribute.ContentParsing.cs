// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class MenuItemAttribute
    {
        internal MenuItemAttribute(global::Mivoza.Pdf.PdfPage p0) { }
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionaryContainer Context { get; set; }
        internal void ParseContent(dynamic p0, bool p1, bool p2) { throw new global::System.NotSupportedException("MenuItemAttribute.ParseContent is not available in this build."); }
        internal void HandleEndParsing() { throw new global::System.NotSupportedException("MenuItemAttribute.HandleEndParsing is not available in this build."); }
        internal dynamic ViewOutline { get; set; }
        internal bool AddPlugin { get; set; }
        internal global::Mivoza.Pdf.Core.PdfBlockStream ExtractQueue { get; set; }
    }
}
