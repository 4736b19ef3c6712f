/*
 * Endpoint and key for an Azure AI Language connection, the variant without the IBuiltInSetting
 * marker.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    public class AzureAiLanguageExternalConnection : ExternalConnection, IAzureAiLanguageExternalConnection
    {
        public string Endpoint { get; set; }
        public string ApiKey { get; set; }
    }
}
