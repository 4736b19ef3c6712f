/*
 * A value for the setting template with the same Id, stored as a string array so that one setting
 * can hold several entries.
 */
namespace PriraTor.WebApps.Administration.API.Models.Features.Payments
{
    public class SettingValue
    {
        public string Id { get; set; }

        public string[] Value { get; set; }
    }
}
