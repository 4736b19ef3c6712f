/*
 * Returns the query service that should handle a given observee.
 */
using PriraTor.WebApps.Administration.Pages.Monitoring;

namespace PriraTor.WebApps.Monitoring.Query
{
    public interface IObserveeQueryResolver
    {
        IObserveeQueryService For(IObservee obs);
    }
}
