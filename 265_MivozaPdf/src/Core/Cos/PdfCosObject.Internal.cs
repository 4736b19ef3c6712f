// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfCosObject
    {
        /// <summary>A copy of this object (used when inheriting field attributes).</summary>
        internal global::Mivoza.Pdf.Core.Cos.PdfCosObject ViewBookmark() => Clone();
        internal static readonly byte[] ObjStartBytes = System.Text.Encoding.ASCII.GetBytes("0 obj\n");
        internal static int ObjStartLength => ObjStartBytes.Length;
        internal static readonly byte[] EndObjBytes = System.Text.Encoding.ASCII.GetBytes("\nendobj\n");
        internal static int EndObjLength => EndObjBytes.Length;
    }
}
namespace Mivoza.Pdf.Core.Cos
{
    partial class PdfCosObject
    {
        internal string Value { get; set; }
        internal string DeployRegistry(string key, string defaultValue) => (this as PdfCosDictionary)?.GetStrValOrDefault(key, defaultValue) ?? defaultValue;
        internal int Length { get; set; }
    }
}
