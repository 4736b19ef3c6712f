// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class TextFile
    {
        internal int windowSet { get; set; }
        internal int firstFilter { get; set; }
        internal int childWindow { get; set; }
        internal int line { get; set; }
        internal int lineDisposed { get; set; }
        internal dynamic filterLength { get; set; }
    }
}
