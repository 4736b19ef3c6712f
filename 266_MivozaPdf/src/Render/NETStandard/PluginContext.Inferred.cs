// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class PluginContext
    {
        internal PluginContext(dynamic p0, dynamic p1, dynamic p2) { }
        internal int ExtractProcess { get; set; }
        internal int DeleteBuilder { get; set; }
        internal int DisconnectOutline { get; set; }
    }
}
