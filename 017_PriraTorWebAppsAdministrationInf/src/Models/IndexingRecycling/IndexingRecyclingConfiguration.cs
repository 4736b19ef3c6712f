/*
 * Recycling for indexing defaults to enabled with a 30-day keep period.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.IndexingRecycling
{
    public class IndexingRecyclingConfiguration
    {
        public bool Enabled { get; set; } = true;

        public int KeepForXDays { get; set; } = 30;
    }
}
