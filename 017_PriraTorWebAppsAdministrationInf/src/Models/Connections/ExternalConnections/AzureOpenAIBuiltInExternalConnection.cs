/*
 * Endpoint and key settings for an Azure OpenAI connection, flagged through IBuiltInSetting as the
 * built-in variant.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    public class AzureOpenAIBuiltInExternalConnection : ExternalConnection, IAzureOpenAIExternalConnection, IBuiltInSetting
    {
        public string Endpoint { get; set; }
        public string ApiKey { get; set; }
    }
}
