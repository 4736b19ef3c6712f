/*
 * A plain mutable implementation of IDocumentReference that carries a document's name, display
 * values, barcode, internal value and reference type.
 */
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors.Upload;

internal class DocumentReference : IDocumentReference
{
    public string Name { get; set; }
    public string UserDisplayName { get; set; }
    public string UserDisplayValue { get; set; }
    public string BarcodeValue { get; set; }
    public string InternalValue { get; set; }
    public DocumentReferenceTypes ReferenceType { get; set; }
}
