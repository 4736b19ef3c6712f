// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class DeviceOptions
    {
        internal global::Mivoza.Pdf.Core.Cos.PdfCosDictionary NavigateWindow { get; set; }
        internal bool ResolveOptions { get; set; }
        internal bool ConnectProcess { get; set; }
        internal int previousLock { get; set; }
    }
}
