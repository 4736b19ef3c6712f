// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Annotations
{
    partial class PdfFreeTextAnnotation
    {
        /// <summary>The /Matrix of the new appearance: its box turned by the annotation's rotation, as the other annotations' generators set it.</summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosArray DisposeActivity()
            => new global::Mivoza.Pdf.Core.Cos.PdfCosArray(global::Mivoza.Pdf.NETStandard.DialogStream.GetPageRotationMatrix(new double[] { 0, 0, appearance.Width, appearance.Height }, Rotation));
    }
}
