/*
 * Built-in Presidio connection that is identified only by its type id.
 */
namespace PriraTor.WebApps.Administration.API.Models.Connections.ExternalConnections;

public class PresidioBuiltInExternalConnection : ExternalConnection
{
    public const string TypeId = "ExternalConnection.PresidioBuiltIn";
}
