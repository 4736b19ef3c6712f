/*
 * Resolves one property of an iManage Work document, named by a property selector, to a string.
 * Plain fields come straight from the held Document. Author, class, subclass, folder and workspace
 * segments fetch the related record through the REST client and hand the rest of the selector to
 * that record's own property query, so class.description walks from here into
 * DocumentClassPropertyQuery. Each helper returns null when the lookup yields no record. The
 * author, class and subclass helpers also return null when the linking field is empty. An
 * unrecognised name throws.
 */
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;

using PriraTor.iManageWork.RestApi;
using PriraTor.Connectors.iManageWork.Library.ObjectPropertyValue;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

internal sealed class DocumentPropertyQuery : IObjectPropertyQuery
{
    private readonly Document _document;
    private readonly IRestClient _client;
    private readonly ILogger _logger;

    public DocumentPropertyQuery(
        Document document,
        IRestClient client,
        ILogger logger)
    {
        _document = document;
        _client = client;
        _logger = logger;
    }

    public async Task<string?> GetPropertyValueAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        // Names are lower-cased invariantly, so segments are case-insensitive, and id and objectid
        // both yield the document id. Each related-record branch passes the following selector
        // segment, supplying "name" as the default argument.
        var value = property.Name.ToLowerInvariant() switch
        {
            "id" => _document.Id,
            "objectid" => _document.Id,
            "name" => _document.Name,
            "number" => _document.DocumentNumber.ToString(),
            "customproperty" => _document.Customs[property.KeyAsIndex()],
            "custompropertydescription" => _document.CustomDescriptions[property.KeyAsIndex()],
            "author" => await GetAuthorAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            "class" => await GetClassAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            "subclass" => await GetSubClassAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            "folder" => await GetFolderAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            "workspace" => await GetWorkspaceAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            _ => throw new ArgumentException($"Document property '{property.Name}' is not supported"),
        };

        return value;
    }

    #region Helper Methods

    /// <summary>
    /// Treats the document's Author field as a user id. It fetches that user and delegates the
    /// remaining selector to UserPropertyQuery, returning null when Author is null or empty or when
    /// no user comes back.
    /// </summary>
    private async Task<string?> GetAuthorAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        if (string.IsNullOrEmpty(_document.Author))
        {
            return null;
        }

        var user = (await _client
            .GetUserByIdAsync(_document.Author, cancellation_token)
            .ConfigureAwait(false))
            .Data;

        if (user == null)
        {
            return null;
        }

        var query = new UserPropertyQuery(user, _client, _logger);
        return await query.GetPropertyValueAsync(property, cancellation_token).ConfigureAwait(false);
    }

    private async Task<string?> GetClassAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        // id and name are both answered from the class code stored on the document, with no REST
        // call. Any other field, for example class.description, fetches the class record and
        // delegates to DocumentClassPropertyQuery, which returns its Description.
        switch (property.Name.ToLowerInvariant())
        {
            case "id":
            case "name":
                return _document.Class;
        }

        if (string.IsNullOrEmpty(_document.Class))
        {
            return null;
        }

        var documentClass = (await _client
            .GetClassAsync(_document.Class, cancellation_token)
            .ConfigureAwait(false))
            .Data;

        if (documentClass == null)
        {
            return null;
        }

        var query = new DocumentClassPropertyQuery(documentClass, _client, _logger);
        return await query.GetPropertyValueAsync(property, cancellation_token).ConfigureAwait(false);
    }

    private async Task<string?> GetSubClassAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        // As in GetClassAsync, id and name return the stored subclass code directly, without
        // fetching anything.
        switch (property.Name.ToLowerInvariant())
        {
            case "id":
            case "name":
                return _document.SubClass;
        }

        // The subclass lookup needs both the parent class code and the subclass code, so either
        // being null or empty yields null.
        if (string.IsNullOrEmpty(_document.Class) || string.IsNullOrEmpty(_document.SubClass))
        {
            return null;
        }

        // The call returns a list and only its first record is used; an empty list gives null.
        var document_class = (await _client
            .GetSubClassesAsync(_document.Class, _document.SubClass, cancellation_token)
            .ConfigureAwait(false))
            .Data
            .FirstOrDefault();

        if (document_class == null)
        {
            return null;
        }

        var query = new DocumentClassPropertyQuery(document_class, _client, _logger);
        return await query.GetPropertyValueAsync(property, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Folders for the document come back as a list, and only the first one answers the selector;
    /// with no folders the result is null.
    /// </summary>
    private async Task<string?> GetFolderAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        var folder = (await _client
            .GetDocumentFoldersAsync(_document.Id, cancellation_token)
            .ConfigureAwait(false))
            .Data
            .FirstOrDefault();

        if (folder == null)
        {
            return null;
        }

        var query = new FolderPropertyQuery(folder, _client, _logger);
        return await query.GetPropertyValueAsync(property, cancellation_token).ConfigureAwait(false);
    }

    /// <summary>
    /// Fetches the workspace named by the document's WorkspaceId and delegates the remaining
    /// selector to WorkspacePropertyQuery.
    /// </summary>
    private async Task<string?> GetWorkspaceAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        var workspace = (await _client
            .GetWorkspaceAsync(_document.WorkspaceId, cancellation_token)
            .ConfigureAwait(false))
            .Data;

        if (workspace == null)
        {
            return null;
        }

        var query = new WorkspacePropertyQuery(workspace, _client, _logger);
        return await query.GetPropertyValueAsync(property, cancellation_token).ConfigureAwait(false);
    }

    #endregion
}
