namespace PriraTor.WebApps.Administration.Pages.Indexing;

/// <summary>
/// Sort direction for auto-open.
/// </summary>
public enum AutoOpenOrder
{
    Ascending,
    Descending
}
