// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfPostTable
    {
        internal dynamic ChangePath { get; set; }
        internal int PrintServer { get; set; }
    }
}
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    partial class OtfPostTable
    {
        internal int UnderlinePosition { get; set; }
        internal int UnderlineThickness { get; set; }
        internal string[] GlyphNames { get; set; }
    }
}
