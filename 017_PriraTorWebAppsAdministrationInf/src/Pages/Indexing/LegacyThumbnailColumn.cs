/*
 * Wraps a thumbnail column model as an IThumbnailColumn, keeping no data from the model it
 * receives.
 */
using PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing;
using PriraTor.WebApps.Administration.Pages.Indexing;

namespace PriraTor.WebApps.Administration.Infrastructure.Pages.Indexing;

internal class LegacyThumbnailColumn : IThumbnailColumn
{
    public LegacyThumbnailColumn(ThumbnailColumn thumbnailColumn)
    {
    }
}
