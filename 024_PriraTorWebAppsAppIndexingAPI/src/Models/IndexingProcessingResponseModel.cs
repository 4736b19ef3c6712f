/*
 * Empty response type with no properties; it serialises to an empty JSON object.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class IndexingProcessingResponseModel
    {
    }
}
