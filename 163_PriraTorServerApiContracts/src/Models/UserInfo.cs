using System.Collections.Generic;
using System.Runtime.Serialization;

namespace PriraTor.Server.Api.Contracts.Models;

/// <summary>
/// Details about the authenticated user.
/// </summary>
/// <param name="Username">The username of the user.</param>
/// <param name="Roles">The user's roles.</param>
[DataContract]
public sealed class UserInfo
{
    [DataMember(Name = "username")]
    public required string Username { get; init; }

    /// <summary>
    /// Required, but the list may be empty when the user has no roles.
    /// </summary>
    [DataMember(Name = "roles")]
    public required List<string> Roles { get; init; }
}
