/*
 * Converts document references between the SDK core interfaces and the gRPC contract. Map copies
 * each reference's six properties into a contract object. MapTo adds contract references to an SDK
 * collection through its Add method, one call per reference.
 */
using System.Collections.Generic;
using System.Linq;
using PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;
using IDocumentReferenceClient = PriraTor.Connectors.Sdk.Core.IDocumentReference;
using IDocumentReferenceCollectionClient = PriraTor.Connectors.Sdk.Core.IDocumentReferenceCollection;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Mappers;

public static class DocumentReferenceMapper
{
    /// <summary>
    /// Materializes to an array, so the result does not re-run the projection on each enumeration.
    /// </summary>
    public static IReadOnlyList<DocumentReference> Map(IReadOnlyList<IDocumentReferenceClient> document_references)
    {
        return document_references.Select(Map).ToArray();
    }
    public static DocumentReference Map(IDocumentReferenceClient document_reference)
    {
        return new DocumentReference
        {
            BarcodeValue = document_reference.BarcodeValue,
            InternalValue = document_reference.InternalValue,
            Name = document_reference.Name,
            ReferenceType = (DocumentReferenceTypes)document_reference.ReferenceType,
            UserDisplayName = document_reference.UserDisplayName,
            UserDisplayValue = document_reference.UserDisplayValue
        };
    }

    public static void MapTo(
        IEnumerable<DocumentReference> source,
        IDocumentReferenceCollectionClient target)
    {
        foreach (var document_reference in source)
        {
            // Arguments are positional and most are strings, so swapping two of them still
            // compiles but stores the values in the wrong fields.
            target.Add(
                document_reference.Name,
                document_reference.UserDisplayName,
                document_reference.UserDisplayValue,
                document_reference.InternalValue,
                document_reference.BarcodeValue,
                (PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes)document_reference.ReferenceType);
        }
    }
}
