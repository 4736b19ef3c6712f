/*
 * Short description of a payment provider (id, name, description and website), embedded in
 * ProviderCapabilitiesResponse.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class ProviderSummaryModel
    {
        public string Id { get; set; }
        
        public string Name { get; set; }
        
        public string Description { get; set; }
        
        public string Website { get; set; }
    }
}
