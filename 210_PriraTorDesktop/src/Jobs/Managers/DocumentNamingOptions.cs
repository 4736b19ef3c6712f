/*
 * Inputs for naming an output document: import child folder and base name, extension, output
 * document count, whether it is for a file-save dialog, and three barcode summaries.
 */
using PriraTor.Documents;


namespace PriraTor.Desktop.Jobs.Managers
{
    class DocumentNamingOptions
    {
        public string ImportChildFolder { get; set; }
        public string ImportFileBaseName { get; set; }
        public string Extension { get; set; }
        public int OutputDocumentCount { get; set; }
        public bool ForFileSaveDialog { get; set; }
        public IDocumentBarcodeSummary BatchBarcode { get; set; }
        public IDocumentBarcodeSummary DocumentBarcode1 { get; set; }
        public IDocumentBarcodeSummary DocumentBarcode2 { get; set; }
    }
}
