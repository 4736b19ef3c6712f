namespace PriraTor.WebApps.Indexing.Domain.Queue;

/// <summary>
/// Open is value 0, so an unset state reads Open.
/// </summary>
public enum State
{
    Open,
    Closed,
    Suspended,
    // The name the Queue aggregate (058) and its item service give the open state.
    Opened = Open
}
