// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NETStandard
{
    partial class FileService
    {
        // The object reader of the content being parsed.
        internal global::Mivoza.Pdf.NetStandard.NodeSerializer managerID => pdfLexer.Serializer;
    }
}
