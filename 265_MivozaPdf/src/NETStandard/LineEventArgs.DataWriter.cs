// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    internal delegate void LineDataWriter(global::System.IO.Stream sourceStream, global::Mivoza.Pdf.NetStandard.StubTable display, long destinationOffset);

    partial class LineEventArgs
    {
        internal LineEventArgs(global::System.IO.Stream p0, bool p1) { }
        internal event LineDataWriter childFilter;
        internal void WriteData(global::System.IO.Stream s, global::Mivoza.Pdf.NetStandard.StubTable display, long offset) => childFilter?.Invoke(s, display, offset);
    }
}
