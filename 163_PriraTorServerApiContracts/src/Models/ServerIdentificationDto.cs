using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Details that identify a server.
/// </summary>
/// <param name="Name">The name of the server.</param>
/// <param name="Description">The description of the server.</param>
/// <param name="InstanceNumber">
/// The instance number of the server, used to distinguish multiple instances on a single computer.
/// </param>
[DataContract]
public sealed class ServerIdentificationDto
{
    [DataMember(Name = "name")]
    public required string Name { get; init; }

    [DataMember(Name = "description")]
    public required string Description { get; init; }

    /// <summary>
    /// Several instances on one computer may share a Name, so InstanceNumber is what tells them
    /// apart.
    /// </summary>
    [DataMember(Name = "instanceNumber")]
    public required int InstanceNumber { get; init; }
}
