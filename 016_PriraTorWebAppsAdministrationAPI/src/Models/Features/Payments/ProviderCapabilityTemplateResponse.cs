/*
 * Pairs a provider Id with the setting templates that describe its configurable fields.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class ProviderCapabilityTemplateResponse
    {
        public string ProviderId { get; set; }
        
        public SettingTemplate[] Settings { get; set; }
    }
}
