// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Spatial
{
    partial class PdfRectilinearMeasure
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary cosMeasure { get; set; }
    }
}
