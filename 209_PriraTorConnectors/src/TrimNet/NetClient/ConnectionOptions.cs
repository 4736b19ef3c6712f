/*
 * Immutable connection settings as a record: required init-only properties force every object
 * initializer to set all nine values, and two instances compare equal when all values match.
 */
namespace PriraTor.Connectors.TrimNet.NetClient
{
    public record ConnectionOptions
    {
        public required string WorkgroupServerUrl { get; init; }
        public required string DatabaseId { get; init; }
        public required AuthenticationMethods AuthenticationMethod { get; init; }
        public required string ClientId { get; init; }
        public required string ClientSecret { get; init; }
        public required string UserName { get; init; }
        public required string Password { get; init; }
        public required string TrustedUser { get; init; }
        public required string ImpersonateUser { get; init; }
    }
}
