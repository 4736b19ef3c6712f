/*
 * Id, type and name describing a processor stage.
 */
namespace PriraTor.WebApps.App.Indexing.API.Models
{
    public class ItemProcessorStageDetails
    {
        public Guid Id { get; set; }
        public string Type { get; set; }
        public string Name { get; set; }
    }
}
