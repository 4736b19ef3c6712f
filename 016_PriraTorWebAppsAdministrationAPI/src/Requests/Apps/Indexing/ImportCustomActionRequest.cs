/*
 * MediatR request to import an IndexingCustomAction into the indexing page named by a string id,
 * answered with the resulting custom action.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing.CustomActions;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing;

public class ImportCustomActionRequest : IRequest<IndexingCustomAction>
{
    /// <summary>
    /// The custom action defaults to null, so a caller can build the request from the page id
    /// alone.
    /// </summary>
    public ImportCustomActionRequest(string pageId, IndexingCustomAction? customAction = null)
    {
        PageId = pageId;
        CustomAction = customAction;
    }

    public string PageId { get; }
    
    public IndexingCustomAction? CustomAction { get; }
}
