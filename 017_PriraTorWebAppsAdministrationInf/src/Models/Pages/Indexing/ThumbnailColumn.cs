/*
 * Custom column subtype with no settings of its own.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Pages.Indexing
{
    public class ThumbnailColumn : CustomColumn
    {
    }
}
