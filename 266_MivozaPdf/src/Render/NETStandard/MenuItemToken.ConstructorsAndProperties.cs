// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NetStandard
{
    partial class MenuItemToken
    {
        internal MenuItemToken() { }
        internal int QuoteVector { get; set; }
        internal ushort GenerateAction { get; set; }
        internal global::Mivoza.Pdf.Render.NetStandard.ReferenceInfo CloneAssistant { get; set; }
        internal ushort IncreaseQueue { get; set; }
        internal static dynamic RemoveFunction { get; set; }
        internal int DisconnectDeployment { get; set; }
        internal MenuItemToken(ushort p0, ushort p1, global::Mivoza.Pdf.Render.NetStandard.ReferenceInfo p2, ushort p3) { }
    }
}
