// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class AssistantFactory
    {
        internal int DisconnectOutline { get; set; }
        internal global::System.Collections.Generic.List<global::Mivoza.Pdf.NETStandard.AssistantFactory> EnableBookmark { get; set; }
        internal dynamic DeployDatabase { get; set; }
        internal byte[] SortGroup { get; set; }
        internal AssistantFactory(int p0, int p1, int p2, byte[] p3) { }
    }
}
