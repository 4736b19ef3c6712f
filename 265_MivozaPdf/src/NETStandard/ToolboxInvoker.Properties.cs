// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class ToolboxInvoker
    {
        internal global::Mivoza.Pdf.NETStandard.DialogContext DisconnectOutline { get; set; }
        internal string ExtractProcess { get; set; }
        internal string DeleteBuilder { get; set; }
    }
}
