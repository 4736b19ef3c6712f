/*
 * Where an item stands for processing: enqueued, dequeued, or indexed.
 */
namespace PriraTor.WebApps.Administration.API.Models.Indexing;


public enum ProcessorItemStatus
{
    Enqueued,
    Dequeued,
    Indexed
}
