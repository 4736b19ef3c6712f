/*
 * Returns a document class record's description or id for a selector name, matched
 * case-insensitively; any other name throws ArgumentException. The document and folder queries
 * pass fetched class and subclass records here, so a class or subclass selector ending in anything
 * but id, name or description fails once the record has been fetched.
 */
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;

using PriraTor.iManageWork.RestApi;
using PriraTor.Connectors.iManageWork.Library.ObjectPropertyValue;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

internal sealed class DocumentClassPropertyQuery : IObjectPropertyQuery
{
    private readonly Class _documentClass;
    private readonly IRestClient _client;
    private readonly ILogger _logger;

    public DocumentClassPropertyQuery(
        Class document_class,
        IRestClient client,
        ILogger logger)
    {
        _documentClass = document_class;
        _client = client;
        _logger = logger;
    }

    public Task<string?> GetPropertyValueAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        var value = property.Name.ToLowerInvariant() switch
        {
            "description" => _documentClass.Description,
            "id" => _documentClass.Id,
            _ => throw new ArgumentException($"Document class property '{property.Name}' is not supported"),
        };

        return Task.FromResult(value);
    }
}
