// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class ControlProvider
    {
        internal ControlProvider(global::Mivoza.Pdf.NetStandard.StubTree p0, double p1) { }
    }
}
