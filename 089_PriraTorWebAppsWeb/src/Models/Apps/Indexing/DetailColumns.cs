// Written for the build: the indexing list's detail-view columns that GetListQueueHandler maps from the page's
// column settings (015's IMetadataColumn, IThumbnailColumn, IStatusColumn, IItemHistoryColumn), beside the shipped
// ActionColumn and FileInformationColumn.
namespace PriraTor.WebApps.Web.Models.Apps.Indexing
{
    public class MetadataColumn : VueDetailColumn
    {
        public override string Type => "metadata";

        /// <summary>The metadata key the column shows.</summary>
        public string Metadata { get; set; }

        /// <summary>The runtime class name of the page field of that name (set by the handler; null when none).</summary>
        public string FieldType { get; set; }
    }

    public class ThumbnailColumn : VueDetailColumn
    {
        public override string Type => "thumbnail";
    }

    public class StatusColumn : VueDetailColumn
    {
        public override string Type => "status";
    }

    public class ItemHistoryColumn : VueDetailColumn
    {
        public override string Type => "history";
    }
}
