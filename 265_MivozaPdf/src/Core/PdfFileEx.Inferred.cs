// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core
{
    partial class PdfFileEx
    {
        internal PdfFileEx(global::System.IO.Stream p0, string p1) { }
        internal dynamic Metadata { get; set; }
    }
}
