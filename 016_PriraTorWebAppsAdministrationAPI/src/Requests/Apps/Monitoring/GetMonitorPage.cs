/*
 * MediatR request that looks up a monitor page by its string id, answered with a nullable
 * MonitorPage.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring;

public class GetMonitorPage : IRequest<MonitorPage?>
{
    public string PageId { get; }

    public GetMonitorPage(string pageId)
    {
        PageId = pageId;
    }
}
