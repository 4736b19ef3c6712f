/*
 * Answers the hidden-data query with an ActionResult, a ReturnsHiddenData flag and any user-facing
 * error messages. This follows the same status-plus-messages pattern as the other field results.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class FieldReturnsHiddenDataResult
{
    [ProtoMember(1)]
    public required ActionResult ActionResult { get; init; }
    [ProtoMember(2)]
    public required bool ReturnsHiddenData { get; init; }
    [ProtoMember(3)]
    public required IReadOnlyList<string> UserErrorMessages { get; init; }
}
