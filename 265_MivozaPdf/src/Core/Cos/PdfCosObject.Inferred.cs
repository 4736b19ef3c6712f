// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfCosObject
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject ViewBookmark() { throw new global::System.NotSupportedException("PdfCosObject.ViewBookmark is not available in this build."); }
        internal static byte[] ObjStartBytes { get; set; }
        internal static int ObjStartLength { get; set; }
        internal static byte[] EndObjBytes { get; set; }
        internal static int EndObjLength { get; set; }
    }
}
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfCosObject
    {
        internal string Value { get; set; }
        internal string DeployRegistry(string p0, string p1) { throw new global::System.NotSupportedException("PdfCosObject.DeployRegistry is not available in this build."); }
        internal int Length { get; set; }
    }
}
