/*
 * Route entry for cascade ordering, with its UID, name, enabled flag, document limit and position.
 */
using System.ComponentModel;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

[DataContract]
public sealed class RouteCascadeInfo
{
    [DataMember(Name = "uid")]
    public required string Uid { get; init; }

    [DataMember(Name = "name")]
    public required string Name { get; init; }

    [DataMember(Name = "enabled")]
    public required bool Enabled { get; init; }

    [DataMember(Name = "documentLimit")]
    public required int DocumentLimit { get; init; }

    /// <summary>
    /// DefaultValue(-1) is only component metadata; EmitDefaultValue true still writes order when
    /// it holds 0.
    /// </summary>
    [DefaultValue(-1)]
    [DataMember(Name = "order", EmitDefaultValue = true)]
    public required int Order { get; init; }
}
