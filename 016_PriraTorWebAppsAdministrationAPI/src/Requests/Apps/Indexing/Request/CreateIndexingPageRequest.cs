/*
 * MediatR request carrying an IndexingPage to create, answered with a string. With no modifier,
 * the class has internal visibility.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Indexing.Request;

class CreateIndexingPageRequest: IRequest<string>
{
    public CreateIndexingPageRequest(IndexingPage page)
    {
        Page = page;
    }

    public IndexingPage Page { get; }
}
