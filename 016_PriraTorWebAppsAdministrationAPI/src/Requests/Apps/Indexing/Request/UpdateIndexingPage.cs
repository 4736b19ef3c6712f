/*
 * Internal MediatR request with no response value that pairs the string id of an indexing page
 * with the IndexingPage data to apply to it.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

internal class UpdateIndexingPage : IRequest
{
    public UpdateIndexingPage(string id, IndexingPage page)
    {
        Id = id;
        Page = page;
    }

    public string Id { get; }
    
    public IndexingPage Page { get; }
}
