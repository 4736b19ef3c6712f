/*
 * Describes one configurable setting by its Id, name, description and Required flag, plus a
 * polymorphic SettingType that gives its kind and any default.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class SettingTemplate
    {
        public string Id { get; set; }
        
        public string Name { get; set; }

        public string Description { get; set; }

        public SettingType Type { get; set; }

        public bool Required { get; set; }
    }
}
