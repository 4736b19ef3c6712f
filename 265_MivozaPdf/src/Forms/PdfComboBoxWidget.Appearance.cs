// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Forms
{
    partial class PdfComboBoxWidget
    {
        /// <summary>
        /// Each member of this part throws NotSupportedException the moment it is called and
        /// ignores its arguments. No PdfCosArray, double[] or string is ever returned from here.
        /// </summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray DisposeActivity() { throw new global::System.NotSupportedException("PdfComboBoxWidget.DisposeActivity is not available in this build."); }
        internal void PublishAction(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0) { throw new global::System.NotSupportedException("PdfComboBoxWidget.PublishAction is not available in this build."); }
        internal double[] DeployRegistry(global::Mivoza.Pdf.Annotations.PdfAnnotationAppearance p0, bool p1) { throw new global::System.NotSupportedException("PdfComboBoxWidget.DeployRegistry is not available in this build."); }
        /// <summary>
        /// The font and colour are never read; null for either reaches the same exception as a real
        /// value.
        /// </summary>
        internal string ResolveDeployment(global::Mivoza.Pdf.Graphics.PdfFont p0, global::Mivoza.Pdf.Graphics.PdfColor p1) { throw new global::System.NotSupportedException("PdfComboBoxWidget.ResolveDeployment is not available in this build."); }
    }
}
