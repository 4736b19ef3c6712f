/*
 * Returns an ActionResult, display and hidden value lists, and user-facing error messages. As in
 * the request, the two value lists are written independently.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class GetFieldValuesResult
{
    [ProtoMember(1)]
    public required ActionResult ActionResult { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<string> DisplayValues { get; init; }
    [ProtoMember(3)]
    public required IReadOnlyList<string> HiddenValues { get; init; }
    [ProtoMember(4)]
    public required IReadOnlyList<string> UserErrorMessages { get; init; }
}
