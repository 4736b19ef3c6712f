// Missing from the shipped part: written for the build from its callers.
namespace Mivoza.Pdf.Render.NETStandard
{
    internal partial class WindowResolver : global::Mivoza.Pdf.Render.NETStandard.QueueCollection
    {
        internal global::Mivoza.Pdf.Render.NETStandard.SymbolStream BuildToolbox { get; set; }
    }
}
