/*
 * Carries the inputs for naming a barcode-split document: target child folder, import base name,
 * extension, a save-dialog flag and up to three optional barcode summaries.
 */
using PriraTor.Documents;

namespace PriraTor.Desktop.Jobs;

internal class BarcodeDocumentNamingOptions {

    public required string ChildFolderPath { get; init; }
    public required string ImportFileBaseName { get; init; }
    public required string Extension { get; init; }
    public bool ForFileSaveDialog { get; init; } = false;

    public IDocumentBarcodeSummary? BatchBarcode { get; init; }
    public IDocumentBarcodeSummary? DocumentBarcode1 { get; init; }
    public IDocumentBarcodeSummary? DocumentBarcode2 { get; init; }

}
