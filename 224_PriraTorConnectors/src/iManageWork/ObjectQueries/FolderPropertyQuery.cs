/*
 * Resolves folder properties by selector name, in the same way as the document query. Name, id and
 * objectid come from the folder itself, while custom properties and class codes come from its
 * optional Profile. Class, subclass and workspace segments fetch the related record and delegate
 * the rest of the selector to DocumentClassPropertyQuery or WorkspacePropertyQuery. When Profile
 * is null, profile-based values come back null rather than throwing.
 */
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;

using PriraTor.iManageWork.RestApi;
using PriraTor.Connectors.iManageWork.Library.ObjectPropertyValue;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

internal sealed class FolderPropertyQuery : IObjectPropertyQuery
{
    private readonly Folder _folder;
    private readonly IRestClient _client;
    private readonly ILogger _logger;

    public FolderPropertyQuery(
        Folder folder,
        IRestClient client,
        ILogger logger)
    {
        _folder = folder;
        _client = client;
        _logger = logger;
    }

    public async Task<string?> GetPropertyValueAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        // Matching is case-insensitive, and an unlisted name throws ArgumentException.
        // customproperty gives null when the folder has no Profile, because the null-conditional
        // skips the index.
        var value = property.Name.ToLowerInvariant() switch
        {
            "name" => _folder.Name,
            "class" => await GetClassAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            "subclass" => await GetSubClassAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            "id" => _folder.Id,
            "objectid" => _folder.Id,
            "customproperty" => _folder.Profile?.Customs[property.KeyAsIndex()],
            "workspace" => await GetWorkspaceAsync(property.NextOrDefault("name"), cancellation_token).ConfigureAwait(false),
            _ => throw new ArgumentException($"Folder property '{property.Name}' is not supported"),
        };

        return value;
    }

    #region Helper Methods

    private async Task<string?> GetClassAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        // id and name return the profile's class code directly, or null when there is no Profile,
        // without calling the REST API.
        switch (property.Name.ToLowerInvariant())
        {
            case "id":
            case "name":
                return _folder.Profile?.Class;
        }

        // Once past this check, Profile is non-null and Class is set, which is why the call below
        // can dereference Profile without a null-conditional.
        if (string.IsNullOrEmpty(_folder.Profile?.Class))
        {
            return null;
        }

        var documentClass = (await _client
            .GetClassAsync(_folder.Profile.Class, cancellation_token)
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
        switch (property.Name.ToLowerInvariant())
        {
            case "id":
            case "name":
                return _folder.Profile?.SubClass;
        }

        // The subclass lookup needs both codes; a missing Profile makes both expressions null, so
        // the method returns null.
        if (string.IsNullOrEmpty(_folder.Profile?.Class) || string.IsNullOrEmpty(_folder.Profile?.SubClass))
        {
            return null;
        }

        // Only the first matching subclass record is used; an empty list gives null.
        var document_class = (await _client
            .GetSubClassesAsync(_folder.Profile.Class, _folder.Profile.SubClass, cancellation_token)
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
    /// Fetches the folder's workspace by WorkspaceId; when Data is null the method returns null
    /// instead of delegating.
    /// </summary>
    private async Task<string?> GetWorkspaceAsync(PropertySelector property, CancellationToken cancellation_token)
    {
        var workspace = (await _client
            .GetWorkspaceAsync(_folder.WorkspaceId, cancellation_token)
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
