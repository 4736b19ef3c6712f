// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class EditorManager
    {
        internal static global::Mivoza.Pdf.NETStandard.EditorManager SelectNode(global::System.IO.Stream p0) { throw new global::System.NotSupportedException("EditorManager.SelectNode is not available in this build."); }
        internal int ResolveActivator(ushort p0) { throw new global::System.NotSupportedException("EditorManager.ResolveActivator is not available in this build."); }
    }
}
