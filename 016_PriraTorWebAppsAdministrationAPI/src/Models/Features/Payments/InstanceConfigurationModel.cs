/*
 * Configuration of a stored payment instance, with its Id and ProviderId alongside name,
 * description and setting values, each value being a setting Id with a string array.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class InstanceConfigurationModel
    {
        public string Id { get; set; }
        
        public string ProviderId { get; set; }

        public string Name { get; set; }

        public string Description { get; set; }

        public SettingValue[] Settings { get; set; }
    }
}
