// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class ProcessSite
    {
        internal dynamic addressPosition { get; set; }
        internal dynamic activeWrapper { get; set; }
        internal dynamic activeSyncObject { get; set; }
    }
}
