/*
 * Sends one document, named by DocumentPath, for output under the given connection and output
 * settings, both as id-value pairs.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class JobOutputDocumentRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> OutputSettings { get; init; }
    [ProtoMember(3)]
    public required string DocumentPath { get; init; }
}
