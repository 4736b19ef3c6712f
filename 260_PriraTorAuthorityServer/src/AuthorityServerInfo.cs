/*
 * Holds product name, version, domain-qualified server name and tenant id, each required and set
 * once at initialization.
 */
namespace PriraTor.AuthorityServer;

public sealed class AuthorityServerInfo
{
    public required string ProductName { get; init; }
    public required string ProductVersion { get; init; }
    public required string ServerNameWithDomain { get; init; }
    public required string TenantId { get; init; }
}
