/*
 * Endpoint and key settings for an Azure Form Recognizer connection, flagged through
 * IBuiltInSetting as the built-in variant.
 */
namespace PriraTor.WebApps.Administration.Infrastructure.Models.Connections.ExternalConnections
{
    public class AzureFormRecognizerBuiltInExternalConnection : ExternalConnection, IAzureFormRecognizerExternalConnection, IBuiltInSetting
    {
        public string Endpoint { get; set; }
        public string ApiKey { get; set; }
    }
}
