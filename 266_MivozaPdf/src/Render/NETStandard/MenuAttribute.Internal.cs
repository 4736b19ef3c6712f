// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class MenuAttribute
    {
        internal static global::Mivoza.Pdf.Render.NetStandard.MenuAttribute AttachContext(int p0, double p1, double p2, dynamic p3, int p4, int p5, dynamic p6, bool p7) { throw new global::System.NotSupportedException("MenuAttribute.AttachContext is not available in this build."); }
        internal int DisconnectDeployment { get; set; }
        internal int CloneAssistant { get; set; }
        internal int[] ConnectGroup { get; set; }
        internal int IncreaseQueue { get; set; }
        internal bool RemoveFunction { get; set; }
    }
}
