using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace Ixlevan.Authority.Purchases.WebApi
{
    /// <summary>
    /// Client of the Authority login API (written for the build: the generated client was not shipped): a username and
    /// password login answered with an access token. It sends no token of its own, so it is made from the base address alone.
    /// </summary>
    public class LoginClient
    {
        public LoginClient(Uri base_address)
        {
            BaseAddress = base_address;
        }

        public Uri BaseAddress { get; }

        public async Task<ApiResponse<TokenResponse>> LoginAsync(LoginRequest request, CancellationToken cancellationToken = default)
        {
            using var client = new HttpClient { BaseAddress = BaseAddress };
            return await HttpClientBase.SendAsync<ApiResponse<TokenResponse>>(client, HttpMethod.Post, "api/v1/login", HttpClientBase.JsonContent(request), cancellationToken).ConfigureAwait(false);
        }
    }
}
