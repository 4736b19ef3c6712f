using PriraTor.WebApps.Administration.Pages.Monitoring;

namespace PriraTor.WebApps.Monitoring.Query
{
    /// <summary>
    /// The query service for one observee type; the monitoring module resolves it by the
    /// observee's runtime type and uses it through the untyped interface.
    /// </summary>
    public interface IObserveeQueryService<TObservee> : IObserveeQueryService where TObservee : IObservee
    {
    }
}
