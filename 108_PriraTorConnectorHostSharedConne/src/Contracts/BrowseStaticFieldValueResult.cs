/*
 * Answers a static field browse with an ActionResult, the chosen value and messages for the user.
 * A null message list and an empty one both write no entries.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class BrowseStaticFieldValueResult
{
    [ProtoMember(1)]
    public required ActionResult ActionResult { get; init; }
    [ProtoMember(2)]
    public required string NewValue { get; init; }
    [ProtoMember(3)]
    public required IReadOnlyList<string> UserErrorMessages { get; init; }
}
