/*
 * Presidio connection marked as built in through IBuiltInSetting; otherwise it only holds an
 * endpoint.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public class PresidioBuiltInExternalConnection : ExternalConnection, IPresidioExternalConnection, IBuiltInSetting
{
    public string Endpoint { get; set; }
}
