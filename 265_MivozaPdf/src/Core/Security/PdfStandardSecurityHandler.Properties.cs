// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Core.Security
{
    partial class PdfStandardSecurityHandler
    {
        internal byte[] InitialKey { get => documentID; set => documentID = value; }
        internal long FreeSolution { get => Permissions; set => Permissions = value; }
    }
}
