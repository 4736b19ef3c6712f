/*
 * Holds the list of service keys, starting as an empty list.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Authentication;

public class ServiceKeySettings
{
    public List<ServiceKey> ServiceKeys { get; set; } = new List<ServiceKey>();
}
