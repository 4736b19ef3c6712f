// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class LineEventArgs
    {
        internal LineEventArgs(global::System.IO.Stream p0, bool p1) { }
        internal dynamic childFilter { get; set; }
    }
}
