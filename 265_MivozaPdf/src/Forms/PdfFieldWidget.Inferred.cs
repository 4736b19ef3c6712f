// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfFieldWidget
    {
        internal void ExtractQueue(global::Mivoza.Pdf.Core.PdfStream p0, bool p1) { throw new global::System.NotSupportedException("PdfFieldWidget.ExtractQueue is not available in this build."); }
        internal void AddAdditionalAction(string p0, global::Mivoza.Pdf.Actions.PdfAction p1) { throw new global::System.NotSupportedException("PdfFieldWidget.AddAdditionalAction is not available in this build."); }
        internal void InvalidateAppearance() { throw new global::System.NotSupportedException("PdfFieldWidget.InvalidateAppearance is not available in this build."); }
        internal void InitAdditionalAction(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0, string p1, ref global::Mivoza.Pdf.Actions.PdfAction p2) { throw new global::System.NotSupportedException("PdfFieldWidget.InitAdditionalAction is not available in this build."); }
    }
}
