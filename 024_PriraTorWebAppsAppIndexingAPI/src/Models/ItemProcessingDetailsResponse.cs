
/*
 * Pairs an item's full detail with the actions offered for it.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemProcessingDetailsResponse
    {
        public ItemDetail Item { get; set; }  
        public Models.ItemActionModel[] Actions { get; set; } 
    }
}
