/*
 * Connection kinds whose serialized names, set by EnumMember, match each member name exactly.
 */
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

public enum ConnectionTypes
{
    [EnumMember(Value = "None")]
    None,

    [EnumMember(Value = "Connector")]
    Connector,

    [EnumMember(Value = "Plugin")]
    Plugin,

    [EnumMember(Value = "Alias")]
    Alias
}
