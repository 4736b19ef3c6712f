using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

/// <summary>
/// Returns properties about a workspace
/// </summary>
internal sealed class WorkspacePropertyQuery : IObjectPropertyQuery
{
    /// <summary>
    /// The workspace object we're interrogating
    /// </summary>
    private readonly Workspace _workspace;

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
    /// <param name="workspace">The workspace we can examine to find properties</param>
    /// <param name="client">The REST client</param>
    /// <param name="logger">The logger</param>
    public WorkspacePropertyQuery(
        Workspace workspace,
        IRestClient client,
        ILogger logger)
    {
        _workspace = workspace;
        _client = client;
        _logger = logger;
    }

    /// <param name="property">The property object describing the property we want to retrieve</param>
    /// <param name="cancellation_token">The cancellation token</param>
    /// <exception cref="ArgumentException">Thrown when the property is not supported</exception>
    /// <returns>The property value as a string, or null is no value found</returns>
    public async Task<string?> GetPropertyValueAsync(PropertySelector property,
        CancellationToken cancellation_token)
    {
        // Names match case-insensitively. "customproperty" needs an integer key, e.g.
        // "{CustomProperty[3]}", and a missing or non-numeric key throws from KeyAsIndex. "class"
        // and "subclass" with no further segment default to "name".
        return property.Name.ToLowerInvariant() switch
        {
            "name" => _workspace.Name,
            "description" => _workspace.Description,
            "id" => _workspace.Id,
            "objectid" => _workspace.Id,
            "customproperty" => _workspace.Customs[property.KeyAsIndex()],
            "class" => await GetClassAsync(property.NextOrDefault(@"name"), cancellation_token)
                .ConfigureAwait(false),
            "subclass" => await GetSubClassAsync(property.NextOrDefault(@"name"), cancellation_token)
                .ConfigureAwait(false),
            _ => throw new ArgumentException($"Workspace property '{property.Name}' is not supported")
        };
    }

    private async Task<string?> GetClassAsync(PropertySelector property,
        CancellationToken cancellation_token)
    {
        // Id and name both return the stored class string without a REST call, so "{Class}",
        // "{Class.Id}" and "{Class.Name}" give the same text.
        if (property.Name.ToLowerInvariant() is @"id" or @"name")
        {
            return _workspace.Class;
        }
        
        // Any other class property needs a lookup. With no class set, the result is null, which
        // the replacer writes as empty.
        if (string.IsNullOrEmpty(_workspace.Class))
        {
            return null;
        }

        // A response whose Data is null yields null rather than an exception.
        var doc_class = (await _client.GetClassAsync(_workspace.Class, cancellation_token)
            .ConfigureAwait(false)).Data;

        if (doc_class is null)
        {
            return null;
        }
        
        var property_query = new DocumentClassPropertyQuery(doc_class, _client, _logger);

        return await property_query.GetPropertyValueAsync(property, cancellation_token)
            .ConfigureAwait(false);
    }

    private async Task<string?> GetSubClassAsync(PropertySelector property,
        CancellationToken cancellation_token)
    {
        if (property.Name.ToLowerInvariant() is @"id" or @"name")
        {
            return _workspace.SubClass;
        }

        // The subclass lookup needs both the class and the subclass ids. If either is missing, the
        // result is null without a request.
        if (string.IsNullOrEmpty(_workspace.Class) || string.IsNullOrEmpty(_workspace.SubClass))
        {
            return null;
        }

        // Only the first returned subclass is used. An empty list yields null.
        var doc_class = (await _client.GetSubClassesAsync(
                _workspace.Class,
                _workspace.SubClass,
                cancellation_token)
            .ConfigureAwait(false)).Data.FirstOrDefault();
        
        if (doc_class is null)
        {
            return null;
        }
        
        var property_query = new DocumentClassPropertyQuery(doc_class, _client, _logger);

        return await property_query.GetPropertyValueAsync(property, cancellation_token)
            .ConfigureAwait(false);
    }
}
