// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class PluginProvider
    {
        internal double m_x;
        internal double m_y;
        internal double m_r;
        internal double m_g;
        internal double m_b;
    }
}
