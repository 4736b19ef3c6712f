// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Filters
{
    partial class LzwFilter
    {
        internal void RemoveFunction(object p0, bool p1) { throw new global::System.NotSupportedException("LzwFilter.RemoveFunction is not available in this build."); }
        internal dynamic ConnectGroup(global::System.IO.MemoryStream p0) { throw new global::System.NotSupportedException("LzwFilter.ConnectGroup is not available in this build."); }
        internal void ClearQueue() { throw new global::System.NotSupportedException("LzwFilter.ClearQueue is not available in this build."); }
        internal void DisconnectDomain(object p0, bool p1) { throw new global::System.NotSupportedException("LzwFilter.DisconnectDomain is not available in this build."); }
        internal global::Mivoza.Pdf.Core.PdfBlockStream RemovePlugin(global::System.IO.MemoryStream p0) { throw new global::System.NotSupportedException("LzwFilter.RemovePlugin is not available in this build."); }
        internal void OpenMemory() { throw new global::System.NotSupportedException("LzwFilter.OpenMemory is not available in this build."); }
    }
}
