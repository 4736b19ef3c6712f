/*
 * Endpoint and key settings for an Azure AI Language connection, flagged through IBuiltInSetting
 * as the built-in variant.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    public class AzureAiLanguageBuiltInExternalConnection : ExternalConnection, IAzureAiLanguageExternalConnection, IBuiltInSetting
    {
        public string Endpoint { get; set; }
        public string ApiKey { get; set; }
    }
}
