using PriraTor.Connectors.Sdk.Core;

namespace PriraTor.ConnectorHost.Client;

/// <summary>
/// The <see cref="DocumentReference"/> class is a concrete implementation of <see cref="IDocumentReference"/>
/// </summary>
internal sealed class DocumentReference : IDocumentReference
{
    /// <summary>
    /// Gets the Name of the document reference
    /// </summary>
    public required string Name { get; init; }

    /// <summary>
    /// Gets a the painted user display name
    /// </summary>
    public required string UserDisplayName { get; init; }

    /// <summary>
    /// Gets a the painted user display value
    /// </summary>
    public required string UserDisplayValue { get; init; }

    /// <summary>
    /// Gets a the painted barcode value
    /// </summary>
    public required string BarcodeValue { get; init; }

    /// <summary>
    /// Gets a the painted internal value
    /// </summary>
    public required string InternalValue { get; init; }

    /// <summary>
    /// Gets the type of document reference
    /// </summary>
    public required DocumentReferenceTypes ReferenceType { get; init; }
}
