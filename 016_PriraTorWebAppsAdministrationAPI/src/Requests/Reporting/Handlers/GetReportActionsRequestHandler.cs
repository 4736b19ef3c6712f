/*
 * Lists the actions offered by indexing pages. Each action of every IIndexingPage becomes an
 * ActionModel tagged with its owning page's Id, and duplicates by Alias are then removed.
 */
using PriraTor.WebApps.Administration.API.Models.Indexing;
using PriraTor.WebApps.Administration.Pages;
using PriraTor.WebApps.Administration.Pages.Indexing;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Reporting.Handlers;

public class GetReportActionsRequestHandler : IRequestHandler<GetReportActionsRequest, ActionModel[]>
{
    private readonly IPageManagementService _pageManagement;

    public GetReportActionsRequestHandler(IPageManagementService pageManagement)
    {
        _pageManagement = pageManagement;
    }

    /// <summary>
    /// Pages that are not IIndexingPage contribute nothing. DistinctBy keeps the first action seen
    /// for each alias, in the order GetPages returns pages. So when two pages share an alias, the
    /// result carries only the first page's Id, Name and PageId.
    /// </summary>
    public async Task<ActionModel[]> Handle(GetReportActionsRequest request, CancellationToken cancellationToken)
    {
        // Obtain actions from the indexing pages
        ActionModel[] actions = _pageManagement.GetPages()
                                               .OfType<IIndexingPage>()
                                               .SelectMany(y =>
                                                   y.Actions.Select(a => new ActionModel()
                                                   {
                                                       Alias = a.Alias,
                                                       Id = a.Id,
                                                       Name = a.Name,
                                                       PageId = y.Id
                                                   })
                                               )
                                               .DistinctBy(y => y.Alias)
                                               .ToArray();

        return actions;
    }
}
