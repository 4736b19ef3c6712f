/*
 * MediatR request with no response value that pairs the string id of an existing monitor page with
 * the MonitorPage data to apply.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring;

public class UpdateMonitorPage : IRequest
{
    public UpdateMonitorPage(string id, MonitorPage page)
    {
        Id = id;
        Page = page;
    }

    public string Id { get; }
    
    public MonitorPage Page { get; }
}
