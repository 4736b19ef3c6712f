/*
 * Recycling settings: an on/off flag and a number of days to keep.
 */
namespace PriraTor.WebApps.Administration.API.Models.Management.Indexing.Recycling
{
    public class RecyclingConfigModel
    {
        public bool Enabled { get; set; }
        public int DaysToKeep { get; set; }
    }
}
