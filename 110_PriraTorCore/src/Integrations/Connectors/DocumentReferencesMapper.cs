/*
 * Converts document references in both directions between the connector SDK types and the core
 * abstraction types. A collection is converted by mapping each element through the
 * single-reference overload and wrapping the resulting array. Each reference copies its six fields
 * one for one, and its reference type goes through a private enum switch. The two directions
 * mirror each other, so System and User survive a round trip, and any other type value becomes
 * None.
 */
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Messaging.Responses;


namespace PriraTor.Core.Integrations.Connectors;

internal static class DocumentReferencesMapper
{
    /// <summary>
    /// The display name is stored beside the mapped references. ToArray enumerates the input once,
    /// so the wrapper holds a fixed array rather than a lazy query over the SDK collection.
    /// </summary>
    public static PriraTor.Core.Abstractions.Integrations.IIntegrationDocumentReferences Map(string integration_display_name, IEnumerable<PriraTor.Connectors.Sdk.Core.IDocumentReference> document_references)
    {
        return new IntegrationDocumentReferences(integration_display_name, document_references.Select(Map).ToArray());
    }

    public static Abstractions.Integrations.IntegrationDocumentReference Map(PriraTor.Connectors.Sdk.Core.IDocumentReference input) 
    {
        return new Abstractions.Integrations.IntegrationDocumentReference()
        {
            Name = input.Name,
            ReferenceType = Map(input.ReferenceType),
            InternalValue = input.InternalValue,
            BarcodeValue = input.BarcodeValue,
            UserDisplayName = input.UserDisplayName,
            UserDisplayValue = input.UserDisplayValue,
        };
    }

    /// <summary>
    /// Only System and User have explicit matches. Every other SDK value falls to None instead of
    /// throwing.
    /// </summary>
    static private Abstractions.Integrations.IntegrationDocumentReferenceTypes Map
        (PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes reference_type)
    {
        return reference_type switch
        {
            PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.System => Abstractions.Integrations.IntegrationDocumentReferenceTypes.System,
            PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.User => Abstractions.Integrations.IntegrationDocumentReferenceTypes.User,
            _ => Abstractions.Integrations.IntegrationDocumentReferenceTypes.None
        };
    }

    public static DocumentReferences Map(Abstractions.Integrations.IIntegrationDocumentReferences document_references)
    {
        // Select(Map) resolves to the overload taking IntegrationDocumentReference from the
        // element type. The display name held by the core collection is not passed on, because
        // DocumentReferences is built from the array alone.
        return new DocumentReferences(document_references.Select(Map).ToArray());
    }

    public static DocumentReference Map(Abstractions.Integrations.IntegrationDocumentReference input)
    {
        return new DocumentReference()
        {
            Name = input.Name,
            ReferenceType = Map(input.ReferenceType),
            InternalValue = input.InternalValue,
            BarcodeValue = input.BarcodeValue,
            UserDisplayName = input.UserDisplayName,
            UserDisplayValue = input.UserDisplayValue,
        };
    }

    /// <summary>
    /// Mirrors the SDK-to-core switch: System and User map across, and anything else becomes the
    /// SDK's None.
    /// </summary>
    static private PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes Map
        (Abstractions.Integrations.IntegrationDocumentReferenceTypes reference_type)
    {
        return reference_type switch
        {
            Abstractions.Integrations.IntegrationDocumentReferenceTypes.System => PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.System,
            Abstractions.Integrations.IntegrationDocumentReferenceTypes.User => PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.User,
            _ => PriraTor.Connectors.Sdk.Core.DocumentReferenceTypes.None
        };
    }
}
