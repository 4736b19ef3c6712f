// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
// A codespace range of a CMap: codes of ExtractProcess bytes from DeleteBuilder to DisconnectOutline.
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class PluginContext
    {
        internal PluginContext(int p0, int p1, int p2)
        {
            ExtractProcess = p0;
            DeleteBuilder = p1;
            DisconnectOutline = p2;
        }
        internal int ExtractProcess { get; set; }
        internal int DeleteBuilder { get; set; }
        internal int DisconnectOutline { get; set; }
    }
}
