namespace PriraTor.WebApps.Indexing.Domain.Queue;

/// <summary>
/// Open is value 0, so an unset state reads Open.
/// </summary>
public enum State
{
    Open,
    Closed,
    Suspended
}
