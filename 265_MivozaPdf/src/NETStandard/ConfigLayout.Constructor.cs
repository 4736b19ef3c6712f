// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ConfigLayout
    {
        internal ConfigLayout(global::Mivoza.Pdf.NETStandard.StoreStream p0, global::Mivoza.Pdf.NETStandard.ConditionFactory p1, global::Mivoza.Pdf.NETStandard.ToolboxProvider p2) { }
    }
}
