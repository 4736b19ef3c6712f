using PriraTor.WebApps.Payments;

namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    /// <summary>
    /// A provider together with the capabilities it offers.
    /// </summary>
    public class ProviderCapabilitiesResponse
    {
        public ProviderSummaryModel Provider { get; set; }
        public ProviderCapability[] Capabilities { get; set; }
    }
    
    /// <summary>
    /// One provider capability. CanCharge tells whether this capability is able to request a
    /// charge.
    /// </summary>
    public class ProviderCapability
    {
        public string Id { get; set; }
        
        /// <summary>
        /// Gets the name of the capability. This should be the name of the page from within
        /// the app pack account.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// A description of the capability
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets whether the capability can request a charge
        /// </summary>
        public bool CanCharge { get; set; }
    }
}
