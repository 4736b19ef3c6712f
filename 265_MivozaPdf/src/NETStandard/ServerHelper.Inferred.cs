// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ServerHelper
    {
        internal static dynamic addressPosition { get; set; }
        internal static global::Mivoza.Pdf.Core.Cos.PdfCosName activeWrapper { get; set; }
        internal static global::Mivoza.Pdf.Core.Cos.PdfCosObject outputCache { get; set; }
        internal static dynamic activeSyncObject { get; set; }
        internal static dynamic previousValues { get; set; }
    }
}
