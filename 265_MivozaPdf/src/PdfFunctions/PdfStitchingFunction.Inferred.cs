// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.PdfFunctions
{
    partial class PdfStitchingFunction
    {
        internal PdfStitchingFunction() { }
        internal PdfStitchingFunction(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { }
        internal double[] Domain { get; set; }
        internal dynamic Functions { get; set; }
        internal double[] Encode { get; set; }
        internal double[] Bounds { get; set; }
    }
}
