// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class BitmapInfo
    {
        internal int GenerateAction(int p0, int p1) { throw new global::System.NotSupportedException("BitmapInfo.GenerateAction is not available in this build."); }
        internal byte[] DisconnectDeployment(int p0) { throw new global::System.NotSupportedException("BitmapInfo.DisconnectDeployment is not available in this build."); }
        internal void CloneAssistant(dynamic p0, dynamic p1, dynamic p2, dynamic p3, dynamic p4) { throw new global::System.NotSupportedException("BitmapInfo.CloneAssistant is not available in this build."); }
    }
}
