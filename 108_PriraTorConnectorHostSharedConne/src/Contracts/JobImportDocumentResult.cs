/*
 * Returns the import outcome: an ActionResult, a document path, the DocumentReference entries, and
 * user-facing error messages.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class JobImportDocumentResult
{
    [ProtoMember(1)]
    public required ActionResult ActionResult { get; init; }
    [ProtoMember(2)]
    public required string DocumentPath { get; init; }
    [ProtoMember(3)]
    public required IReadOnlyList<DocumentReference> DocumentReferences { get; init; }
    [ProtoMember(4)]
    public required IReadOnlyList<string> UserErrorMessages { get; init; }
}
