/*
 * Configures the search half of an integration find field. Disabled returns a new, disabled
 * instance on each read.
 */
namespace PriraTor.WebApps.Administration.Fields.Integration
{
    public class SearchSettings
    {
        public string ActionId { get; set; }
        public SavedSetting[] Settings { get; set; }
        
        public SearchDisplay Display { get; set; }
        public bool Enabled { get; set; }
        
        public static SearchSettings Disabled => new()
        {
            Enabled = false
        };
    }
}
