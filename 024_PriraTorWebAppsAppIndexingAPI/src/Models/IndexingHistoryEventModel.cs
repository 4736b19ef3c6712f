/*
 * Identifier and name of a history event, both held as strings.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models;

public class IndexingHistoryEventModel
{
    public string Id { get; set; }
    public string Name { get; set; }
}
