using System.Net.Http;
using Ixlevan.Authority.WebApi.Models;
using Microsoft.Extensions.Logging;

namespace Ixlevan.Authority.WebApi
{
    /// <summary>
    /// The API's identity calls: signing in with a user name and password for an access token.
    /// </summary>
    public class AuthorityClient : ClientBase
    {
        public AuthorityClient(ILogger logger, ISession session) : base(logger, session)
        {
        }

        public Task<ApiResponseOfTokenResponse> IdentityLoginAsync(LoginRequest request, CancellationToken cancellation_token = default)
            => SendAsync<ApiResponseOfTokenResponse>(HttpMethod.Post, "api/identity/login", request, cancellation_token);
    }

    /// <summary>
    /// The Name Register's calls: one name record, and one address, by id.
    /// </summary>
    public class NameRegisterClient : ClientBase
    {
        public NameRegisterClient(ILogger logger, ISession session) : base(logger, session)
        {
        }

        public Task<ApiResponseOfNameData> GetNameAsync(int id, CancellationToken cancellation_token = default)
            => SendAsync<ApiResponseOfNameData>(HttpMethod.Get, $"api/nameregister/names/{id}", null, cancellation_token);

        public Task<ApiResponseOfAddressData> GetAddressAsync(int id, CancellationToken cancellation_token = default)
            => SendAsync<ApiResponseOfAddressData>(HttpMethod.Get, $"api/nameregister/addresses/{id}", null, cancellation_token);
    }
}
