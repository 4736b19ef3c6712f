namespace PriraTor.WebApps.Administration.Pages.Indexing;

/// <summary>
/// Sort direction for auto-open.
/// </summary>
public enum AutoOpenOrder
{
    Ascending,
    Descending,

    // Short and misspelt names read by 017 and 089: the same two directions.
    Asc = Ascending,
    Desc = Descending,
    Desending = Descending
}
