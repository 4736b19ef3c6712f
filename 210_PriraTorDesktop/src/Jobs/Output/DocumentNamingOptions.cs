/*
 * Collects the inputs used to name an output document: the import child folder, base name and
 * extension, the output document count, a flag for save-dialog use, and optional barcode summaries
 * for the batch and two document barcodes.
 */
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Output
{
    internal class DocumentNamingOptions
    {
        public string ImportChildFolder { get; set; } = string.Empty;
        public string ImportFileBaseName { get; set; } = string.Empty;
        public string Extension { get; set; } = string.Empty;
        public int OutputDocumentCount { get; set; }
        public bool ForFileSaveDialog { get; set; }
        public IDocumentBarcodeSummary? BatchBarcode { get; set; }
        public IDocumentBarcodeSummary? DocumentBarcode1 { get; set; }
        public IDocumentBarcodeSummary? DocumentBarcode2 { get; set; }
    }
}
