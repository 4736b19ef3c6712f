using PriraTor.IntegrationServices.Client;
using PriraTor.WebApps.Connectors.Sdk;

namespace PriraTor.WebApps.Connectors;

internal static class DocumentReferenceMapper
{
    /// <summary>
    /// Copies a reference the connector added during an upload into the upload task's form.
    /// </summary>
    public static UploadDocumentReference Map(IDocumentReference reference)
    {
        return new UploadDocumentReference
        {
            Name = reference.Name,
            DisplayName = reference.UserDisplayName,
            DisplayValue = reference.UserDisplayValue,
            InternalValue = reference.InternalValue,
            BarcodeValue = reference.BarcodeValue,
            ReferenceType = reference.ReferenceType.ToString()
        };
    }
}
