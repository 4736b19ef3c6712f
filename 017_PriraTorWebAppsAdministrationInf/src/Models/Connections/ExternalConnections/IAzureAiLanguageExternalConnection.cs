/*
 * Endpoint and API key contract for Azure AI Language connections.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public interface IAzureAiLanguageExternalConnection
{
    public string Endpoint { get; set; }
    public string ApiKey { get; set; }
}
