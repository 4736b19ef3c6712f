// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Rendering
{
    partial class PdfRendererSettings
    {
        internal bool ResolveOptions { get; set; }
        internal global::System.Collections.Generic.Dictionary<long, object> SharedFontCache { get; set; } = new global::System.Collections.Generic.Dictionary<long, object>(); // fonts shared across pages
        internal global::System.Collections.Generic.Dictionary<long, object> LocaleFontCollections { get; set; }
    }
}
