// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class BitStreamReader
    {
        internal void ExtractProcess(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("BitStreamReader.ExtractProcess is not available in this build."); }
        internal int ReadBits(int p0) { throw new global::System.NotSupportedException("BitStreamReader.ReadBits is not available in this build."); }
        internal bool NoMoreData { get; set; }
    }
}
