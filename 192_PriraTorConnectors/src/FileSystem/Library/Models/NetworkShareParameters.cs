using System.Net;

namespace PriraTor.Connectors.FileSystem.Library.Models;

/// <summary>
/// The share a connection is made to and the credential it is made with; no credential means the
/// current user. Two parameter sets are the same connection when share and credential match.
/// </summary>
public sealed record NetworkShareParameters
{
    public string Share { get; init; } = string.Empty;

    public NetworkCredential? Credential { get; init; }

    public bool Matches(NetworkShareParameters other) =>
        string.Equals(Share, other.Share, StringComparison.OrdinalIgnoreCase) &&
        string.Equals(Credential?.Domain, other.Credential?.Domain, StringComparison.OrdinalIgnoreCase) &&
        string.Equals(Credential?.UserName, other.Credential?.UserName, StringComparison.OrdinalIgnoreCase) &&
        Credential?.Password == other.Credential?.Password;
}
