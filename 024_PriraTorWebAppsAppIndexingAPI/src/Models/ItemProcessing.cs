/*
 * Wrapper for an item's processor runs; Processors is null until assigned.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemProcessing
    {  
        public ItemProcessor[] Processors { get; set; }
    }
}
