// Missing from the shipped part: members its callers use, written for the build (shapes inferred from the call sites).
#pragma warning disable
namespace Mivoza.Pdf.Content.Redaction
{
    partial class PdfRedactionActivityLogger
    {
        internal dynamic backupProcessor { get; set; }
    }
}
