/*
 * Mutable property bag with no logic, holding barcode summaries for the batch and two document
 * barcodes, plus path, base-name and extension parts and a save-dialog flag.
 */
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs.Managers
{
    internal class BarcodeDocumentNamingOptions
    {
        public string ChildFolderPath { get; set; }
        public string ImportFileBaseName { get; set; }
        public string Extension { get; set; }
        public bool ForFileSaveDialog { get; set; }
        public IDocumentBarcodeSummary BatchBarcode { get; set; }
        public IDocumentBarcodeSummary DocumentBarcode1 { get; set; }
        public IDocumentBarcodeSummary DocumentBarcode2 { get; set; }
    }
}
