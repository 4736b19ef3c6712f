
/*
 * Request body for creating a payment instance, holding its name, description, the provider id it
 * uses and its setting values.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class CreateInstanceModel
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public string ProviderId { get; set; }

        public SettingValue[] Settings { get; set; }
    }
}
