/*
 * Request body with a queue name and a type identifier.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class CreateQueueRequestModel
{
    public Guid TypeId { get; set; }

    public string Name { get; set; }
}
