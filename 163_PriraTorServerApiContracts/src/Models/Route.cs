using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <param name="Uid">The UID of the route.</param>
/// <param name="Name">The display name of the route.</param>
/// <param name="Enabled">Whether the route is enabled.</param>
[DataContract]
public sealed class Route
{
    [DataMember(Name = "uid")]
    public required string Uid { get; init; }

    [DataMember(Name = "name")]
    public required string Name { get; init; }

    [DataMember(Name = "enabled")]
    public required bool Enabled { get; init; }

    /// <summary>
    /// Declaring the two-argument constructor removes the implicit parameterless one, so this one
    /// keeps object-initializer construction available.
    /// </summary>
    public Route()
    {
    }

    /// <param name="uid">The UID of the route.</param>
    /// <param name="name">The display name of the route.</param>
    public Route(string uid, string name)
    {
        // This constructor has no SetsRequiredMembers, so callers must still set Uid, Name and
        // Enabled in an initializer, which runs after it and overwrites these values.
        Uid = uid;
        Name = name;
    }
}
