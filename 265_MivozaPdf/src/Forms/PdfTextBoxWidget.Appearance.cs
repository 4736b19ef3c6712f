// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfTextBoxWidget
    {
        /// <summary>
        /// Every member in this part throws NotSupportedException at once, without reading its
        /// arguments.
        /// </summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray DisposeActivity() { throw new global::System.NotSupportedException("PdfTextBoxWidget.DisposeActivity is not available in this build."); }
        internal void PublishAction(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0) { throw new global::System.NotSupportedException("PdfTextBoxWidget.PublishAction is not available in this build."); }
        /// <summary>
        /// Declared dynamic, unlike the double[] of the combo box and list box widgets, so a
        /// caller's use of the result is bound at run time. The call still throws first.
        /// </summary>
        internal dynamic DeployRegistry(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0, bool p1) { throw new global::System.NotSupportedException("PdfTextBoxWidget.DeployRegistry is not available in this build."); }
        internal string ResolveDeployment(global::Mivoza.Pdf.Graphics.PdfFont p0, global::Mivoza.Pdf.Graphics.PdfColor p1) { throw new global::System.NotSupportedException("PdfTextBoxWidget.ResolveDeployment is not available in this build."); }
    }
}
