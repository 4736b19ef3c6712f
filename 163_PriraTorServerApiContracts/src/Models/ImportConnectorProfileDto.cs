using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Summary information about an import connector profile.
/// </summary>
/// <param name="Uid">The UID of the connector profile.</param>
/// <param name="Name">The display name of the connector profile.</param>
/// <param name="Enabled">Whether the connector profile is enabled.</param>
[DataContract]
public sealed class ImportConnectorProfileDto
{
    /// <summary>
    /// Uid is a string rather than a Guid, so lookups against it are plain string comparisons.
    /// </summary>
    [DataMember(Name = "uid")]
    public required string Uid { get; init; }

    [DataMember(Name = "name")]
    public required string Name { get; init; }

    [DataMember(Name = "enabled")]
    public required bool Enabled { get; init; }
}
