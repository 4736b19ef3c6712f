/*
 * Wraps one fixed endpoint, possibly null, behind the accessor interface. A null endpoint makes
 * the client factory throw when a client is requested.
 */
namespace PriraTor.AuthorityServer
{
    public sealed class AuthorityServerEndpointOptionsAccessor : IAuthorityServerEndpointOptionsAccessor
    {
        private readonly AuthorityServerEndpointOptions? _options;

        public AuthorityServerEndpointOptionsAccessor(AuthorityServerEndpointOptions? options)
        {
            _options = options;
        }

        public AuthorityServerEndpointOptions? EndpointOptions => _options;
    }
}
