// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ActionType
    {
        internal ActionType(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
        internal void EditXmlFile(dynamic p0, global::Mivoza.Pdf.Core.PdfBlockStream p1) { throw new global::System.NotSupportedException("ActionType.EditXmlFile is not available in this build."); }
        internal void DetachPlugin() { throw new global::System.NotSupportedException("ActionType.DetachPlugin is not available in this build."); }
    }
}
