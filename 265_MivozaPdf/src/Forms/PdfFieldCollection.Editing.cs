// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfFieldCollection
    {
        internal void AddPageField(global::Mivoza.Pdf.Forms.PdfField p0) { throw new global::System.NotSupportedException("PdfFieldCollection.AddPageField is not available in this build."); }
        internal void DetachField(global::Mivoza.Pdf.Forms.PdfField p0) { throw new global::System.NotSupportedException("PdfFieldCollection.DetachField is not available in this build."); }
        internal void InsertField(int p0, global::Mivoza.Pdf.Forms.PdfField p1) { throw new global::System.NotSupportedException("PdfFieldCollection.InsertField is not available in this build."); }
        internal void CloneAssistant(global::Mivoza.Pdf.Forms.PdfField p0) { throw new global::System.NotSupportedException("PdfFieldCollection.CloneAssistant is not available in this build."); }
    }
}
