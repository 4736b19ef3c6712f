/*
 * Endpoint and key for an Azure OpenAI connection, the variant without the IBuiltInSetting marker.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    public class AzureOpenAIExternalConnection : ExternalConnection, IAzureOpenAIExternalConnection
    {
        public string Endpoint { get; set; }
        public string ApiKey { get; set; }
    }
}
