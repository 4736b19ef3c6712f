/*
 * Holds one key and value pair, saved as a connector setting.
 */
namespace PriraTor.WebApps.Administration.Fields.Integration
{
    public class SavedSetting
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
