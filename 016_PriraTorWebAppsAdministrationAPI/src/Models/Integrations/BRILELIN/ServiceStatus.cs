/*
 * Service version and uptime details. The start time may be null, and the request count is kept as
 * text.
 */
namespace PriraTor.WebApps.Administration.API.Models.Integrations.BRILELIN;

public class ServiceStatus
{
    public string ServerVersion { get; set; }
    public string MinimumAPIVersion { get; set; }
    public string LatestAPIVersion { get; set; }
    public DateTime? ServiceStarted { get; set; }
    public string RequestsSinceStartup { get; set; }
}
