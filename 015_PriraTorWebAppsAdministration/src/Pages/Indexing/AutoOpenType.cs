namespace PriraTor.WebApps.Administration.Pages.Indexing;

/// <summary>
/// Criterion that picks the next document to auto-open. None turns it off.
/// </summary>
public enum AutoOpenType
{
    None,
    Created,
    Size,
    Alphabetical,
    Position
}
