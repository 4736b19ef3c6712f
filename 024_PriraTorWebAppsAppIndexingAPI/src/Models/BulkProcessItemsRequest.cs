/*
 * Request pairing a set of item identifiers with a single action payload.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class BulkProcessItemsRequest
{
    public Guid[] Items { get; set; }

    public ActionPayload Action { get; set; }
}
