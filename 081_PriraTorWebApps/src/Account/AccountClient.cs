/*
 * Asks the account API who the current token belongs to and returns the answer as a User value.
 * Each call builds the generated API client from the stored endpoint, key and impersonation and
 * uses the base class's HttpClient. A 401 response gives an unauthenticated User, and any other
 * API failure is logged and rethrown as PriraTorApiException.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.API;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.WebApps.Account
{
    /// <summary>
    /// Setters are internal, so only this assembly fills a User. A default User has null strings
    /// and Authenticated false.
    /// </summary>
    public struct User
    {
        public string Name { get; internal set; }
        public string Email { get; internal set; }
        public string Id { get; internal set; }
        public bool Authenticated { get; internal set; }
    }
    
    /// <summary>
    /// The Account client. A simple client to verify that an exchanged
    /// token is valid. Extracts user information for display.
    /// </summary>
    public class AccountClient : Client
    {
        private readonly string _endpoint;
        private readonly string? _impersonation;
        private readonly string? _key;
        private readonly ILogger _logger;

        /// <summary>
        /// Key and impersonation are optional. A missing logger becomes NullLogger, so _logger is
        /// never null.
        /// </summary>
        public AccountClient(string endpoint, string? key = null, string? impersonation = null, 
            ILogger? logger = null, HttpMessageHandler? handler = default) : base(handler)
        {
            _endpoint = endpoint;
            _key = key;
            _impersonation = impersonation;
            _logger = logger ?? NullLogger.Instance;
        }

        protected override ILogger Logger => _logger;

        /// <summary>Returns the user for the current token (the forms dispatcher calls it without a token).</summary>
        public Task<User> CurrentUser() => CurrentUser(CancellationToken.None);

        public async Task<User> CurrentUser(CancellationToken ct)
        {
            try
            {
                _logger.LogDebug("Issuing request for User Information");
                // A new generated client is built on each call and shares the inherited
                // HttpClient.
                var response = await new API.AccountClient(
                    new ApiConfiguration(_endpoint)
                    {
                        Key = _key,
                        Impersonate = _impersonation
                    }, HttpClient).CurrentAsync(ct);
                // Only the name, id, email and authenticated flag are copied from the result.
                var user = response.Result;
                return new User
                {
                    Name = user.Name,
                    Id = user.Id,
                    Email = user.Email,
                    Authenticated = user.Authenticated
                };
            }
            catch (SwaggerException e)
            {
                // A rejected token is treated as a normal answer, not an error, so the caller gets
                // Authenticated false with null name, email and id.
                if (e.StatusCode == 401)
                {
                    return new User { Authenticated = false };
                }
                // Any other status is logged and wrapped, so callers only see
                // PriraTorApiException.
                _logger.LogError("Request for user information failed");
                throw new PriraTorApiException(e);
            }
        }
    }
}
