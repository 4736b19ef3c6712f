using PriraTor.iManageWork.RestApi;
using PriraTor.iManageWork.RestApi.Models;
using Microsoft.Extensions.Logging;
using System;

namespace PriraTor.Connectors.iManageWork.ObjectQueries;

/// <summary>
/// Returns an IObjectPropertyQuery given an object.
/// </summary>
internal sealed class ObjectPropertyQueryProvider
{
    /// <summary>
    /// The rest client
    /// </summary>
    private readonly IRestClient _client;

    /// <summary>
    /// The logger
    /// </summary>
    private readonly ILogger _logger;
    
    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="client">The rest client</param>
    /// <param name="logger">The logger</param>
    public ObjectPropertyQueryProvider(
        IRestClient client,
        ILogger logger)
    {
        _client = client;
        _logger = logger;
    }

    /// <summary>
    /// Returns an IObjectPropertyQuery given an object.
    /// </summary>
    /// <param name="item">The item we want to query</param>
    /// <returns>An object that knows how to query the item</returns>
    public IObjectPropertyQuery For(object item)
    {
        // Each call builds a new query bound to the given item. A null item never reaches here,
        // because the replacer uses NullPropertyQuery instead. Unknown types throw
        // NotSupportedException, and ReplacePlaceholders calls this outside its try block, so that
        // exception reaches its caller.
        return item switch
        {
            Document document => new DocumentPropertyQuery(document, _client, _logger),
            Class document_class => new DocumentClassPropertyQuery(document_class, _client, _logger),
            Folder folder => new FolderPropertyQuery(folder, _client, _logger),
            Workspace workspace => new WorkspacePropertyQuery(workspace, _client, _logger),
            User user => new UserPropertyQuery(user, _client, _logger),
            Custom custom => new CustomAttributePropertyQuery(custom, _client, _logger),
            _ => throw new NotSupportedException($"Object type {item.GetType().Name} not supported")
        };
    }
}
