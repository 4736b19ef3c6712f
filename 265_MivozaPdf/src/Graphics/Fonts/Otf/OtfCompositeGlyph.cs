// Missing from the shipped part: written for the build from its callers. One component of a
// composite TrueType glyph: its glyph, flags, offsets (or point numbers) and scale.
namespace Mivoza.Pdf.Graphics.Fonts.Otf
{
    internal class OtfCompositeGlyph
    {
        internal ushort Flags { get; set; }
        internal ushort GlyphIndex { get; set; }
        internal int Argument1 { get; set; }
        internal int Argument2 { get; set; }
        internal double XScale { get; set; } = 1;
        internal double YScale { get; set; } = 1;
        internal double Scale01 { get; set; }
        internal double Scale10 { get; set; }
    }
}
