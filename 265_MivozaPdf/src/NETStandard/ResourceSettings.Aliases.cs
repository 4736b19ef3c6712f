// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class ResourceSettings
    {
        // The object reader of the content being parsed.
        internal global::Mivoza.Pdf.NetStandard.NodeSerializer pathToken => pdfLexer.Serializer;
    }
}
