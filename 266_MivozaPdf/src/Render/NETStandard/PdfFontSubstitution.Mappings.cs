// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// Font substitution: Mappings names a font program (a stream) for a base font name, for
// "/Default", or with ";forcesubstitution" for a font whose own program is then ignored; the two
// caches keep the font built for each key.
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PdfFontSubstitution
    {
        internal global::System.Collections.Generic.Dictionary<string, global::System.IO.Stream> Mappings { get; } = new global::System.Collections.Generic.Dictionary<string, global::System.IO.Stream>();
        internal global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Render.NetStandard.ActionScope> LoadedActionScopes { get; } = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Render.NetStandard.ActionScope>();
        internal global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Render.NETStandard.SolutionContext> LoadedFonts { get; } = new global::System.Collections.Generic.Dictionary<string, global::Mivoza.Pdf.Render.NETStandard.SolutionContext>();
    }
}
