/*
 * Pairs an item summary with a processor, bundling the two into one model.
 */
using PriraTor.WebApps.App.Indexing.API.Models;

namespace PriraTor.WebApps.App.Indexing.API.Model;

public class ItemProcessorStatusModel
{
    public ItemSummary Item { get; set; }

    public ItemProcessor Processor { get; set; }
}
