/*
 * Describes one reference to a document, as returned by import and output results. The text shown
 * to users is kept apart from the internal and barcode values.
 */
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class DocumentReference
{
    [ProtoMember(1)]
    public required string Name { get; init; }
    [ProtoMember(2)]
    public required string UserDisplayName { get; init; }
    [ProtoMember(3)]
    public required string UserDisplayValue { get; init; }
    [ProtoMember(4)]
    public required string InternalValue { get; init; }
    [ProtoMember(5)]
    public required string BarcodeValue { get; init; }
    [ProtoMember(6)]
    public required DocumentReferenceTypes ReferenceType { get; init; }
}
