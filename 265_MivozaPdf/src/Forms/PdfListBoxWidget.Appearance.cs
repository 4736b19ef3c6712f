// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfListBoxWidget
    {
        /// <summary>
        /// All four members throw NotSupportedException on entry, before any argument is inspected.
        /// Callers cannot obtain the array, numbers or string that the return types promise.
        /// </summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray DisposeActivity() { throw new global::System.NotSupportedException("PdfListBoxWidget.DisposeActivity is not available in this build."); }
        internal void PublishAction(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0) { throw new global::System.NotSupportedException("PdfListBoxWidget.PublishAction is not available in this build."); }
        /// <summary>
        /// The signature matches PdfComboBoxWidget's DeployRegistry, so both widget types are
        /// called the same way up to the exception.
        /// </summary>
        internal double[] DeployRegistry(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0, bool p1) { throw new global::System.NotSupportedException("PdfListBoxWidget.DeployRegistry is not available in this build."); }
        internal string ResolveDeployment(global::Mivoza.Pdf.Graphics.PdfFont p0, global::Mivoza.Pdf.Graphics.PdfColor p1) { throw new global::System.NotSupportedException("PdfListBoxWidget.ResolveDeployment is not available in this build."); }
    }
}
