using System;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

/// <summary>
/// Returns user-specific properties
/// </summary>
internal sealed class UserPropertyQuery : IObjectPropertyQuery
{
    /// <summary>
    /// The user object we're interrogating
    /// </summary>
    private readonly User _user;

    /// <summary>
    /// The client we can use to make queries
    /// </summary>
    private readonly IRestClient _client;

    /// <summary>
    /// The logger
    /// </summary>
    private readonly ILogger _logger;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="user">The user object which may have children properties</param>
    /// <param name="client">The REST client</param>
    /// <param name="logger">The logger</param>
    public UserPropertyQuery(
        User user,
        IRestClient client,
        ILogger logger)
    {
        _user = user;
        _client = client;
        _logger = logger;
    }

    /// <param name="property">The property object describing the property we want to retrieve</param>
    /// <param name="cancellation_token">The cancellation token</param>
    /// <exception cref="ArgumentException">Thrown when the property is not supported</exception>
    /// <returns>The property value as a string, or null is no value found</returns>
    public Task<string?> GetPropertyValueAsync(PropertySelector property,
        CancellationToken cancellation_token)
    {
        // Names match case-insensitively, and "logon" and "userid" both return Id. Key and Next
        // are ignored, so "{FullName.X}" still gives the full name. Unknown names throw
        // ArgumentException, which the replacer turns into an empty string.
        var result = property.Name.ToLowerInvariant() switch
        {
            "logon" => _user.Id,
            "userid" => _user.Id,
            "fullname" => _user.FullName,
            "userdomain" => _user.UserDomain,
            "email" => _user.Email,
            _ => throw new ArgumentException($"User property '{property.Name}' is not supported")
        };

        // Nothing here waits, so the value is wrapped in a completed task. A null property value
        // passes through as null.
        return Task.FromResult(result);
    }
}
