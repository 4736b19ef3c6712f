// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class QueueService
    {
        internal static global::Mivoza.Pdf.Core.Cos.PdfCosDictionary AllocatePath(global::Mivoza.Pdf.Core.Cos.PdfCosDictionary p0) { throw new global::System.NotSupportedException("QueueService.AllocatePath is not available in this build."); }
    }
}
