/*
 * Returns an ActionResult, the DocumentReference entries for the output, and user-facing error
 * messages. It matches the import result but has no document path.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class JobOutputDocumentResult
{
    [ProtoMember(1)]
    public required ActionResult ActionResult { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<DocumentReference> DocumentReferences { get; init; }
    [ProtoMember(3)]
    public required IReadOnlyList<string> UserErrorMessages { get; init; }
}
