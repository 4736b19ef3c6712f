/*
 * Declares a display's auto-open type and order, plus enums for which list note to show and the
 * thumbnail size.
 */
using PriraTor.WebApps.Administration.Fields;

namespace PriraTor.WebApps.Administration.Pages.Indexing
{
    public interface IProcessDisplayConfiguration
    {
        AutoOpenType AutoOpenType { get; }
        AutoOpenOrder AutoOpenOrder { get; }
    }

    public enum ListNoteDisplay
    {
        Recent,
        None,
        HighestPriority,
    }
    public enum ThumbnailSize
    {
        None,
        Small,
        Medium,
        Large
    }
}
