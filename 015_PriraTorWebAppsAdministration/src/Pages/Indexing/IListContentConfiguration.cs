/*
 * Configures the content view of an indexing list: metadata, history, default sort, custom
 * metadata selection, hidden fields and thumbnail size.
 */
namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IListContentConfiguration
    {
        bool Enabled { get; }
        bool EnableMetadata { get; }

        bool ShowMetadata { get; }

        bool ListShowHistory { get; }

        string ListDefaultSort { get; }

        bool CustomMetaDataSelection { get; }

        string[] HiddenFields { get; }

        ThumbnailSize ThumbnailSize { get; }
    }
}
