/*
 * Searches users through the generated API client and maps the response to User records.
 * SearchFilter supplies the criteria, and a SwaggerException from the call is logged and rethrown
 * as PriraTorApiException.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.API;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Logging.Abstractions;

namespace PriraTor.WebApps.Users;

/// <summary>
/// Search criteria passed to SearchUsers.
/// </summary>
public class SearchFilter
{
    public string Name { get; set; }

    public string Email { get; set; }
}

public class UsersClient : Client
{
    private readonly string _endpoint;
    private readonly string _impersonation;
    private readonly string _key;
    private readonly ILogger _logger;

    public UsersClient(string endpoint, string key = null, string impersonation = null, ILogger logger = null, HttpMessageHandler handler = null) : base(handler)
    {
        _endpoint = endpoint;
        _logger = logger;
        _key = key;
        _impersonation = impersonation;

        _logger = logger ?? NullLogger.Instance;
    }

    protected override ILogger Logger => _logger;

    public async Task<IEnumerable<User>> SearchUsers(SearchFilter filter, CancellationToken ct)
    {
        // Only filter.Email is sent and filter.Name is not read; a null filter throws before any
        // request is made.
        var request = new UserSearchRequestModel
        {
            Email = filter.Email,
        };

        SwaggerResponse<UserSearchResponseModel> response;

        try
        {
            _logger.LogDebug("Issuing request for User Search");
            // The key and impersonation reach the service through ApiConfiguration and are sent on
            // the base class's HttpClient.
            var client = new API.UsersClient(new ApiConfiguration(_endpoint)
            {
                Key = _key,
                Impersonate = _impersonation,
            }, HttpClient);
            response = await client.SearchUsersAsync(request, ct)
                .ConfigureAwait(false);
        }
        catch (SwaggerException e)
        {
            _logger.LogError("Request for users failed");
            throw new PriraTorApiException(e);
        }

        // The mapping is deferred, so each enumeration of the result creates new User objects; a
        // null role list becomes an empty array.
        return response.Result.Users.Select(u => new User
        {
            Id = u.Id,
            Name = u.Name,
            Email = u.Email,
            Roles = u.Roles?.ToArray() ?? [],
        });
    }
}
