/*
 * Runs an import for a job, sending connection and import settings as id-value pairs, two string
 * lists of files, and a target folder string.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class JobImportDocumentRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> ImportSettings { get; init; }
    /// <summary>
    /// FilesToImport and FilesToDelete are separate lists, and this type does not keep them
    /// disjoint.
    /// </summary>
    [ProtoMember(3)]
    public required IReadOnlyList<string> FilesToImport { get; init; }
    [ProtoMember(4)]
    public required IReadOnlyList<string> FilesToDelete { get; init; }
    [ProtoMember(5)]
    public required string TargetFolder { get; init; }
}
