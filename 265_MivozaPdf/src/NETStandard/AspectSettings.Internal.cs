// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class AspectSettings
    {
        internal dynamic transformedStreams { get; set; }
        internal void Setup() { throw new global::System.NotSupportedException("AspectSettings.Setup is not available in this build."); }
    }
}
