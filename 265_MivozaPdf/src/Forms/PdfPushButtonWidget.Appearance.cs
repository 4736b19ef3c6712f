// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfPushButtonWidget
    {
        /// <summary>
        /// Throws NotSupportedException immediately, as do the three members after it. None of them
        /// reads its arguments, so null inputs fail exactly like real ones.
        /// </summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray InternalSetMatrix() { throw new global::System.NotSupportedException("PdfPushButtonWidget.InternalSetMatrix is not available in this build."); }
        internal void InternalSwap(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0) { throw new global::System.NotSupportedException("PdfPushButtonWidget.InternalSwap is not available in this build."); }
        /// <summary>
        /// The parameter and return types match the DeployRegistry members of the combo box and
        /// list box widgets, although the name here differs.
        /// </summary>
        internal double[] InternalResolveHsUnit(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0, bool p1) { throw new global::System.NotSupportedException("PdfPushButtonWidget.InternalResolveHsUnit is not available in this build."); }
        internal string _ResolveDa(global::Mivoza.Pdf.Graphics.PdfFont p0, global::Mivoza.Pdf.Graphics.PdfColor p1) { throw new global::System.NotSupportedException("PdfPushButtonWidget._ResolveDa is not available in this build."); }
    }
}
