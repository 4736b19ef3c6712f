/*
 * A page listing its observees, with an id, name and auto-refresh interval.
 */
using System.Collections.Generic;

namespace PriraTor.WebApps.Administration.Pages.Monitoring
{
    public interface IMonitoringPage : IPage
    {
        IEnumerable<IObservee> Observees { get; }
        string Id { get; }
        string Name { get; }
        int AutoRefreshInterval { get; }
    }
}
