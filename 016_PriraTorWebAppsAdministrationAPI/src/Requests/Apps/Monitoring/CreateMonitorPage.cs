/*
 * MediatR request with no response value carrying a MonitorPage to create.
 * CreateMonitorPageValidator requires Page to be non-null.
 */
using PriraTor.WebApps.Administration.API.Models.Apps.Monitoring;
using MediatR;

namespace PriraTor.WebApps.Administration.API.Requests.Apps.Monitoring;

public class CreateMonitorPage : IRequest
{
    public CreateMonitorPage(MonitorPage page)
    {
        Page = page;
    }

    public MonitorPage Page { get; }
}
