namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// A column an indexing list shows besides its fixed ones: a metadata value or file information.
    /// </summary>
    public interface ICustomColumn
    {
    }
}

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    /// <summary>
    /// The list column of row actions.
    /// </summary>
    public interface IActionColumn : ICustomColumn
    {
    }

    /// <summary>
    /// The list column showing an item's status.
    /// </summary>
    public interface IStatusColumn : ICustomColumn
    {
    }

    /// <summary>
    /// The list column showing an item's thumbnail.
    /// </summary>
    public interface IThumbnailColumn : ICustomColumn
    {
    }

    /// <summary>
    /// The list column showing an item's history.
    /// </summary>
    public interface IItemHistoryColumn : ICustomColumn
    {
    }
}
