// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ToolboxProvider
    {
        internal ToolboxProvider() { }
        internal ToolboxProvider(global::Mivoza.Pdf.NETStandard.ToolboxProvider p0) : base(p0 ?? new ToolboxProvider()) { }
        internal string ExtractProcess(string key) => TryGetValue(key, out string v) ? v ?? "" : "";
    }
}
