/*
 * Counts forms that belong to enabled DFA pages for the dashboard. Page ids come from the cached
 * settings. One query over FormsReadContext is then narrowed by status and counted four times,
 * each count a separate database round trip.
 */
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using PriraTor.WebApps.Administration.API.Models.Dashboard;
using PriraTor.WebApps.Administration.Infrastructure;
using PriraTor.WebApps.Forms.EF;
using MediatR;
using Microsoft.EntityFrameworkCore;

namespace PriraTor.WebApps.Administration.API.Requests.Dashboard.Handler;

public class GetFormStatisticsHandler : IRequestHandler<GetFormStatisticsRequest, GetFormStatisticsModel>
{
    private readonly FormsReadContext _formsReadContext;
    private readonly SettingsManager _settingsManager;

    public GetFormStatisticsHandler(SettingsManager settingsManager, FormsReadContext formsReadContext)
    {
        _settingsManager = settingsManager;
        _formsReadContext = formsReadContext;
    }
    public async Task<GetFormStatisticsModel> Handle(GetFormStatisticsRequest request, CancellationToken cancellationToken)
    {
        var response = new GetFormStatisticsModel();

        // Only enabled pages of type DFA count. If none match, the list is empty and every count
        // below is zero.
        var pageIds = _settingsManager.Cached.AppPages.Where(y => y.PageType == Infrastructure.Pages.PageType.DFA && y.Enabled).Select(y => y.Id).ToList();
        
        var formQuery = _formsReadContext.Forms
            .Where(y => pageIds.Contains(y.PageId)).AsQueryable();
        
        response.FormsTotal = await formQuery.LongCountAsync(cancellationToken);
        // Status is compared as its raw integer value. Each of these three counts is a subset of
        // FormsTotal because all filter the same base query.
        response.FormsPending = await formQuery.Where(y => (int)y.Status == 2).LongCountAsync(cancellationToken);
        response.FormsActive = await formQuery.Where(y => (int)y.Status == 0).LongCountAsync(cancellationToken);
        response.FormsApproved = await formQuery.Where(y => (int)y.Status == 5).LongCountAsync(cancellationToken);

        return response;
    }
}
