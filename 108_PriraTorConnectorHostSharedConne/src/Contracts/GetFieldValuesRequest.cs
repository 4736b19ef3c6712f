/*
 * Requests field values for the given connection and browse settings, passing display values and
 * hidden values as two separate lists.
 */
using System.Collections.Generic;
using PriraTor.Connectors.Sdk.Core;
using ProtoBuf;

namespace PriraTor.ConnectorHost.Shared.ConnectorHostServices.Contracts;

[ProtoContract]
public sealed class GetFieldValuesRequest : ActionProviderRequest
{
    [ProtoMember(1)]
    public required IReadOnlyList<ConnectorSettingValue> ConnectionSettings { get; init; }
    [ProtoMember(2)]
    public required IReadOnlyList<ConnectorSettingValue> BrowseSettings { get; init; }
    /// <summary>
    /// DisplayValues and HiddenValues are independent repeated members; this type does not tie
    /// their lengths together or pair entries by position.
    /// </summary>
    [ProtoMember(3)]
    public required IReadOnlyList<string> DisplayValues { get; init; }
    [ProtoMember(4)]
    public required IReadOnlyList<string> HiddenValues { get; init; }
}
