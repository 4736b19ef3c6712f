namespace PriraTor.WebApps.Indexing.Domain.ProcessorV2;

/// <summary>
/// The indexing API's (024) name for a failed run: it reports the failed stage of a run whose status is Error. Kept off
/// the enum, whose names are written to clients.
/// </summary>
public static class StatusNames
{
    extension(Status)
    {
        public static Status Error => Status.Failed;
    }
}
