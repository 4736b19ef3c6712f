/*
 * Presidio external connection holding only an endpoint, without the built-in marker.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public class PresidioExternalConnection : ExternalConnection, IPresidioExternalConnection
{
    public string Endpoint { get; set; }
}
