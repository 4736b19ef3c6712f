// Written for the build: IndexingController.GetSearchParameters sends SearchParameters and nothing handled it. The
// indexing pages the caller may search (the one named, where a page is named), each with its queue types and the
// parameters ExecuteSearchHandler matches constraints on: the page's fields (metadata), the file's name and id, and
// its history's user and event.
using System.Security.Principal;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using PriraTor.WebApps.App.Indexing.API.Models;
using PriraTor.WebApps.Authorization.Contracts.Pages.Indexing;
using PriraTor.WebApps.Authorization.PermissionService;
using PriraTor.WebApps.Indexing;
using MediatR;

namespace PriraTor.WebApps.App.Indexing.API.Requests.Handlers;

public class SearchParametersHandler : IRequestHandler<SearchParameters, SearchSet>
{
    private static readonly SearchParameter[] FileParameters =
    [
        new() { Type = SearchParameter.Types.File, Id = "name", Name = "Name" },
        new() { Type = SearchParameter.Types.File, Id = "id", Name = "Id" },
        new() { Type = SearchParameter.Types.History, Id = "user", Name = "User" },
        new() { Type = SearchParameter.Types.History, Id = "event", Name = "Event" }
    ];

    private readonly IPageManagementService _pageManagement;
    private readonly IPermissionsService _permissions;
    private readonly IPrincipal _user;

    public SearchParametersHandler(IPageManagementService pageManagement, IPermissionsService permissions, IPrincipal user)
    {
        _pageManagement = pageManagement;
        _permissions = permissions;
        _user = user;
    }

    public Task<SearchSet> Handle(SearchParameters request, CancellationToken cancellationToken)
    {
        var pages = _pageManagement.GetPages().OfType<IIndexingPage>()
            .Where(page => request.PageId == null || page.Id == request.PageId)
            .Where(page => _permissions.Authorize(_user, IndexingResource.ForPage(page.Id), IndexingOperations.Page.Search));

        return Task.FromResult(new SearchSet
        {
            Subjects = pages.Select(page => new PageSubject
            {
                Id = page.Id,
                Name = page.Name,
                Queues = page.QueueTypes.Where(type => !type.Deleted)
                    .Select(type => new QueueSubject { Id = type.Id.ToString(), Name = type.Name, QueueType = type.ResolveType() }).ToArray(),
                Parameters = page.Fields
                    .Select(field => new SearchParameter { Type = SearchParameter.Types.Metadata, Id = field.FieldName, Name = field.DisplayName })
                    .Concat(FileParameters).ToArray()
            }).ToArray<SearchSubject>()
        });
    }
}
