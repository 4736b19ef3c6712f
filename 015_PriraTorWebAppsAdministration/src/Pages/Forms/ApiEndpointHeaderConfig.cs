/*
 * One header for an API endpoint, held as a key and value pair.
 */
namespace PriraTor.WebApps.Administration.Pages.Forms
{
    public class ApiEndpointHeaderConfig
    {
        public string Key { get; set; }
        public string Value { get; set; }
    }
}
