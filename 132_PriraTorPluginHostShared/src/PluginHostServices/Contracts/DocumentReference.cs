using ProtoBuf;

namespace PriraTor.PluginHost.Shared.PluginHostServices.Contracts;
/// <summary>
/// Describes an outputted/uploaded document
/// </summary>
[ProtoContract]
public sealed class DocumentReference
{
    /// <summary>
    /// The user viewable value of the document ex: fully qualifed name, database document id,
    /// </summary>
    [ProtoMember(1)]
    public required string UserDisplayValue { get; init; }
    /// <summary>
    /// An optional friendly file name for the document, null if not supported/available
    /// </summary>
    [ProtoMember(2)]
    public required string UserDisplayName { get; init; }
    /// <summary>
    /// Document Id
    /// </summary>
    [ProtoMember(3)]
    public required string DocumentId { get; init; }
    /// <summary>
    /// Scanned barcode for document, null if none
    /// </summary>
    [ProtoMember(4)]
    public required string BarcodeValue { get; init; }
}
