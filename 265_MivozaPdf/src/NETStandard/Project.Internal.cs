// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class Project
    {
        internal bool ProcessObject(global::Mivoza.Pdf.NetStandard.StubTable p0) { throw new global::System.NotSupportedException("Project.ProcessObject is not available in this build."); }
        internal static global::Mivoza.Pdf.NetStandard.Project OrderDialog(global::Mivoza.Pdf.NETStandard.StoreStream p0, global::Mivoza.Pdf.NETStandard.ConditionFactory p1, global::Mivoza.Pdf.NETStandard.ToolboxProvider p2, global::Mivoza.Pdf.NetStandard.MenuInvoker p3, bool p4, global::Mivoza.Pdf.NETStandard.CommandSet p5) { throw new global::System.NotSupportedException("Project.OrderDialog is not available in this build."); }
        internal int ViewEditor { get; set; }
    }
}
namespace Mivoza.Pdf.NetStandard
{
    partial class Project
    {
    }
}
