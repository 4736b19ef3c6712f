// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class VectorAttribute
    {
        internal int FindEditor { get; set; }
        internal int QuoteVector { get; set; }
        internal int GenerateAction { get; set; }
        internal VectorAttribute(dynamic p0, dynamic p1, dynamic p2) { }
    }
}
