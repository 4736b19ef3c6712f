// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Render.NETStandard
{
    partial class TemplateConverter
    {
        internal int messageAvailable { get; set; }
        internal int sessionLength { get; set; }
        internal int keywordsMap { get; set; }
        internal dynamic filterHeader { get; set; }
    }
}
