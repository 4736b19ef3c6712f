/*
 * Logs in to the Authority Web API with the supplied credentials and converts the response into a
 * LoginResult. The session passed to AuthorityClient supplies only the base URL and logger, and
 * always hands out an empty access token.
 */
using Ixlevan.Authority.WebApi;
using Ixlevan.Authority.WebApi.Models;
using Microsoft.Extensions.Logging;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace PriraTor.Connectors.IxlevanAuthority.Library
{
  internal static class WebApiHelper
  {
    public static async Task<LoginResult> LoginAsync(ILogger logger, Uri api_base_url, LoginRequest credentials, CancellationToken cancellation_token)
    {
      var session = new Session(logger, api_base_url);

      var client = new AuthorityClient(logger, session);

      logger.LogInformation($"Attempting to login to server {api_base_url} as {credentials.UserName}");

      var response = await client.IdentityLoginAsync(credentials, cancellation_token).ConfigureAwait(false);

      // On an Ok status, the token is copied with a missing ExpiresIn set to 0 and the UTC expiry
      // converted to local time, where null stays null. Any other status gives Success false with
      // the response's errors and no token.
      return response.Status == ApiResponseOfTokenResponseStatus.Ok ? new LoginResult { Success = true, Token = new AuthorisationToken { AccessToken = response.Result.AccessToken, TokenType = response.Result.TokenType, ExpiresIn = response.Result.ExpiresIn ?? 0, ExpiryDate = response.Result.ExpiryDateUtc?.ToLocalTime() } } : new LoginResult { Success = false, Errors = response.Errors };
    }

    private class Session : ISession
    {
      public Session(ILogger logger, Uri api_base_url)
      {
        Logger = logger ?? throw new ArgumentNullException(nameof(logger));
        ApiBaseUrl = api_base_url ?? throw new ArgumentNullException(nameof(api_base_url));
      }

      public Uri ApiBaseUrl { get; }

      public ILogger Logger { get; }

      /// <summary>
      /// Always returns an empty token; this session holds no credentials of its own.
      /// </summary>
      public Task<string> GetAccessToken(CancellationToken cancellation_token)
      {
        return Task.FromResult("");
      }

      public void LogMessageCallback(string message)
      {
        Logger.LogInformation(message);
      }
    }
  }
}
