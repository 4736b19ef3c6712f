/*
 * Endpoint and API key contract for Azure OpenAI connections.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections;

public interface IAzureOpenAIExternalConnection
{
    public string Endpoint { get; set; }
    public string ApiKey { get; set; }
}
