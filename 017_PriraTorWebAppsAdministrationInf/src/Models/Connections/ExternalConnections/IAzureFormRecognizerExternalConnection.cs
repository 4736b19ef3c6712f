/*
 * Endpoint and API key contract for Azure Form Recognizer connections.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public interface IAzureFormRecognizerExternalConnection
{
    public string Endpoint { get; set; }
    public string ApiKey { get; set; }
}
