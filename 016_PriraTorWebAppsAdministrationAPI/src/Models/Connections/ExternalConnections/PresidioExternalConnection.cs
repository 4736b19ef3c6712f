/*
 * Presidio connection that adds only its own endpoint to the base fields.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class PresidioExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.Presidio";

    public string Endpoint { get; set; }
}
