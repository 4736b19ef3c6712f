/*
 * Identifier, name, description and type text of an observee, all held as strings.
 */
namespace PriraTor.WebApps.App.Monitoring.API.Models
{
    public class ObserveeSummary
    {
        public string Id { get; set; }
        public string Name { get; set; }
        public string Description { get; set; }
        public string Type { get; set; }
    }
}
