/*
 * Immutable upload options set once through init accessors; because this is a record, instances
 * compare by value.
 */
#nullable enable
using PriraTor.Connectors.Sdk.Client;
using PriraTor.Connectors.Sdk.Core;
namespace PriraTor.Connectors.VelviNix.Ecm.Client.Actions;

record UploadDocumentProviderSettings
{
    public bool AttachFileToDocument { get; init; }
    public int UploadChunkSize { get; init; }
    public string? ReturnDocumentReferenceType { get; init; }
}
