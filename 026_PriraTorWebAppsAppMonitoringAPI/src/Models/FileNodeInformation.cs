/*
 * Holds a file node's identifier and name together with an observee identifier.
 */
namespace PriraTor.WebApps.App.Monitoring.API.Models
{
    public class FileNodeInformation
    {
        public string Id { get; set; }
        public string ObserveeId { get; set; }
        public string Name { get; set; }
    }
}
