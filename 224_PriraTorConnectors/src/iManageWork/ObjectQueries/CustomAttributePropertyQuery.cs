/*
 * Returns a custom attribute record's description or id for a property selector name. The name is
 * lower-cased invariantly, so "ID" and "id" both match, and any other name throws
 * ArgumentException. No REST call is made, so the value is returned as an already completed task.
 */
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;

using PriraTor.iManageWork.RestApi;
using PriraTor.Connectors.iManageWork.Library.ObjectPropertyValue;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

internal sealed class CustomAttributePropertyQuery : IObjectPropertyQuery
{
    private readonly Custom _customAttribute;
    private readonly IRestClient _client;
    private readonly ILogger _logger;

    public CustomAttributePropertyQuery(
        Custom custom_attribute,
        IRestClient client,
        ILogger logger)
    {
        _customAttribute = custom_attribute;
        _client = client;
        _logger = logger;
    }

    public Task<string?> GetPropertyValueAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        var value = property.Name.ToLowerInvariant() switch
        {
            "description" => _customAttribute.Description,
            "id" => _customAttribute.Id,
            _ => throw new ArgumentException($"Custom attribute property '{property.Name}' is not supported"),
        };

        // Task.FromResult wraps the synchronous value so the method still fits the asynchronous
        // query interface.
        return Task.FromResult(value);
    }
}
