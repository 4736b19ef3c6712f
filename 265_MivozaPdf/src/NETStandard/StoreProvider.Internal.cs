// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.NetStandard
{
    partial class StoreProvider
    {
        // The object reader of the content being parsed.
        internal global::Mivoza.Pdf.NetStandard.NodeSerializer pathToken => pdfLexer.Serializer;
        // SHA-256, as the AES security handler hashes its passwords by this name.
        internal byte[] SortDrive(byte[] p0) => global::System.Security.Cryptography.SHA256.HashData(p0);
    }
}
