/*
 * Endpoint contract implemented by both Presidio connection types.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public interface IPresidioExternalConnection
{
    public string Endpoint { get; set; }
}
