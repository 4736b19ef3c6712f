// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.FlowDocument
{
    partial class PdfFlowTableImageCell
    {
        /// <summary>
        /// The auto-properties here only hold values. DetachPlugin is dynamic, so anything done
        /// with what it holds is resolved at run time instead of compile time.
        /// </summary>
        internal dynamic DetachPlugin { get; set; }
        internal bool ShowToolbox { get; set; }
        internal bool ExtractEmulator { get; set; }
        /// <summary>
        /// Like every method in this part, this one throws NotSupportedException immediately and
        /// reads none of its arguments. Callers never receive the declared PdfPen or
        /// PdfGraphicAlign.
        /// </summary>
        internal global::Mivoza.Pdf.Graphics.PdfPen DisableMenuItem() { throw new global::System.NotSupportedException("PdfFlowTableImageCell.DisableMenuItem is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.PdfPen HidePackage() { throw new global::System.NotSupportedException("PdfFlowTableImageCell.HidePackage is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.PdfPen OpenStore() { throw new global::System.NotSupportedException("PdfFlowTableImageCell.OpenStore is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.PdfPen SaveSolution() { throw new global::System.NotSupportedException("PdfFlowTableImageCell.SaveSolution is not available in this build."); }
        /// <summary>
        /// The members and their types match the PdfFlowTableFormXObjectCell part one for one. Code
        /// written against one of these cell types compiles against the other with the same
        /// signatures.
        /// </summary>
        internal bool QuoteDeployment { get; set; }
        internal void InsertCondition(global::Mivoza.Pdf.Graphics.PdfGraphics p0, int p1, double p2, double p3, double p4, double p5) { throw new global::System.NotSupportedException("PdfFlowTableImageCell.InsertCondition is not available in this build."); }
        /// <summary>
        /// The graphics target, the four pens and the four doubles are never read; the call ends in
        /// the exception whatever is passed.
        /// </summary>
        internal void UpdateContext(global::Mivoza.Pdf.Graphics.PdfGraphics p0, global::Mivoza.Pdf.Graphics.PdfPen p1, global::Mivoza.Pdf.Graphics.PdfPen p2, global::Mivoza.Pdf.Graphics.PdfPen p3, global::Mivoza.Pdf.Graphics.PdfPen p4, double p5, double p6, double p7, double p8) { throw new global::System.NotSupportedException("PdfFlowTableImageCell.UpdateContext is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.PdfGraphicAlign DisconnectPciture(int p0) { throw new global::System.NotSupportedException("PdfFlowTableImageCell.DisconnectPciture is not available in this build."); }
        internal global::Mivoza.Pdf.Graphics.PdfGraphicAlign ToggleFunction(int p0) { throw new global::System.NotSupportedException("PdfFlowTableImageCell.ToggleFunction is not available in this build."); }
    }
}
