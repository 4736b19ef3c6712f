/*
 * Request body for editing an instance; unlike CreateInstanceModel it has no ProviderId.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class UpdateInstanceModel
    {
        public string Name { get; set; }

        public string Description { get; set; }

        public SettingValue[] Settings { get; set; }
    }
}
