// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class ViewList
    {
        internal ViewList(global::Mivoza.Pdf.Graphics.Fonts.Otf.OtfFont p0, global::System.Collections.Generic.Dictionary<int, char> p1) { }
        internal bool SortAspect { get; set; }
        internal global::Mivoza.Pdf.Core.PdfBlockStream AttachCommand() { throw new global::System.NotSupportedException("ViewList.AttachCommand is not available in this build."); }
        internal dynamic CleanDrive { get; set; }
    }
}
